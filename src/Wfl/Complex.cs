/*
 * Wraps one native value held in a block from Module1.@new. Each constructor requests the block
 * and then sets its value through Module1.hj, and every property and operator afterwards passes
 * that pointer to its own Module1 call. Dispose releases the block with the same count it was
 * requested with, then nulls the pointer. The arithmetic operators pass both operands' pointers,
 * or the pointer and a double, to native calls and return the left operand itself rather than a
 * new Complex.
 */
using System;

namespace Wfl
{
    public unsafe class Complex : IDisposable
    {
        public Complex(float r, float i)
        {
            this._complex = (global::WaveFieldLib.Complex*)global::Module1.@new(8);
            // The block is requested before it is given a value, so Comp can later overwrite that
            // value in place on the same block.
            this.Comp(r, i);
        }

        public Complex()
        {
            this._complex = (global::WaveFieldLib.Complex*)global::Module1.@new(8);
            this.Comp();
        }

        public double Real
        {
            get
            {
                // KeepAlive holds this wrapper reachable until the native read has returned, here
                // and in every accessor below.
                double result = global::Module1.ki(this._complex);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                global::Module1.kh(this._complex, value);
                GC.KeepAlive(this);
            }
        }

        public double Imag
        {
            get
            {
                double result = global::Module1.kk(this._complex);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                global::Module1.kj(this._complex, value);
                GC.KeepAlive(this);
            }
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            // Release uses the same count requested in the constructors. Afterwards the pointer is
            // null, so any later call through this wrapper passes null to its Module1 function.
            global::Module1.delete((void*)this._complex, 8);
            this._complex = null;
        }

        public void Comp(float r, float i)
        {

            global::Module1.hj(this._complex, r, i);
            global::System.GC.KeepAlive(this);
        }

        public  void Comp()
        {
            // Passes zero for both parts as doubles, while the two-argument overload passes its
            // float arguments.
            global::Module1.hj(this._complex, 0d, 0d);
            global::System.GC.KeepAlive(this);
        }

        public double Amplitude
        {
            get
            {
                double result = global::Module1.kl(this._complex);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                global::Module1.ko(this._complex, value);
                GC.KeepAlive(this);
            }
        }

        public double Intensity
        {
            get
            {
                double result = global::Module1.kn(this._complex);
                  GC.KeepAlive(this);
                return result;
            }
            set
            {
                 global::Module1.kq(this._complex, value);
                 GC.KeepAlive(this);
            }
        }

        public double Phase
        {
            get
            {
                double result = global::Module1.km(this._complex);
                GC.KeepAlive(this);
                return result;
            }
            set
            {
                 global::Module1.kp(this._complex, value);
                 GC.KeepAlive(this);
            }
        }

        public static Complex operator /(Complex lhs, double rhs)
        {            
            // Returns lhs itself, so the result and lhs are one object sharing one native block.
            // The same holds for every arithmetic operator below.
            global::Module1.ku(lhs._complex, rhs);            
            return lhs;
        }

        public static Complex operator /(Complex lhs, Complex rhs)
        {
            global::Module1.ku(lhs._complex, rhs._complex);
            return lhs;
        }

        public static Complex operator *(Complex lhs, double rhs)
        {
            global::Module1.kt(lhs._complex, rhs);
            return lhs;
        }

        public static Complex operator *(Complex lhs, Complex rhs)
        {
            global::Module1.kt(lhs._complex, rhs._complex);            
            return lhs;
        }       

        public static Complex operator +(Complex lhs, Complex rhs)
        {           
            global::Module1.kr(lhs._complex, rhs._complex);            
            return lhs;
        }

        public static Complex operator -(Complex lhs, Complex rhs)
        {
            global::Module1.ks(lhs._complex, rhs._complex);
            return lhs;
        }

        /// <summary>
        /// Comparison goes to the native values; a null operand equals only null, and a disposed
        /// one reaches the native call with no check here.
        /// </summary>
        public static bool operator ==(Complex lhs, Complex rhs)
        {
            // "is null" is a pattern test, not a call to this overload, so this check cannot
            // recurse.
            if (lhs is null || rhs is null) return lhs is null && rhs is null;
            return global::Module1.kv(lhs._complex, rhs._complex);             
        }

        public static bool operator !=(Complex lhs, Complex rhs)
        {
            // Defined through ==, so the two operators always agree, including when an operand is
            // null.
            return !(lhs == rhs);
        }
        
        /// <summary>
        /// Owned by this wrapper: set once in a constructor and cleared by DeleteImpl.
        /// </summary>
        internal global::WaveFieldLib.Complex* _complex = null;
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches reach DeleteImpl, directly or through Delete, so the flag does not
            // change what is released.
            if (disposing)
            {
                this.Delete();
                return;
            }
            this.DeleteImpl();
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }

    }
}
