/*
 * Extends WaveField with a second native object held in _sfd, built through Module1.rx from a
 * reference WaveField's native field or from nx, ny, s0 and t0. Construction has two nested
 * guards. The inner one gives the block back if rx throws, and the outer one disposes the
 * WaveField base if anything in the body fails. Dispose releases _sfd first, then always calls the
 * base Dispose. The parameterless constructor leaves _sfd null, and ShiftedFresnelPropDescriptor's
 * constructors call it implicitly.
 */
using System;

namespace Wfl
{
    [global::System.Reflection.DefaultMember("Item")]
    public unsafe class ScaledFftDescriptor: WaveField
    {
        private global::WaveFieldLib.ScaledFftDescriptor* _sfd;

        public unsafe ScaledFftDescriptor(WaveField @ref, double s0, double t0)
        {
            // The WaveField base constructor has already run when this body starts. If anything
            // below throws, constructed stays false and the outer finally disposes that base
            // before the exception leaves.
            bool constructed = false;
            try
            {
                global::WaveFieldLib.ScaledFftDescriptor* memory = ((global::WaveFieldLib.ScaledFftDescriptor*)global::Module1.@new(192));
                bool completed = false;
                global::WaveFieldLib.ScaledFftDescriptor* descriptor;
                try
                {
                    if (memory != null)
                    {
                        // A null @ref throws while reading _wavefield. The inner finally then
                        // gives the block back, and the outer finally disposes the base.
                        descriptor = global::Module1.rx(memory, @ref._wavefield, s0, t0);
                        completed = true;
                    }
                    else
                    {
                        descriptor = null;
                        completed = true;
                    }
                }
                finally
                {
                    if (!completed)
                    {
                        global::Module1.delete(memory, 192);
                    }
                }
                // The pointer rx returned is stored, not memory itself. A null block leaves _sfd
                // null.
                this._sfd = descriptor;
                global::System.GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        public unsafe ScaledFftDescriptor(int nx, int ny, double s0, double t0)
        {
            bool constructed = false;
            try
            {
                global::WaveFieldLib.ScaledFftDescriptor* memory = ((global::WaveFieldLib.ScaledFftDescriptor*)global::Module1.@new(192));
                bool completed = false;
                global::WaveFieldLib.ScaledFftDescriptor* descriptor;
                try
                {
                    if (memory != null)
                    {
                        descriptor = global::Module1.rx(memory, nx, ny, s0, t0);
                        completed = true;
                    }
                    else
                    {
                        descriptor = null;
                        completed = true;
                    }
                }
                finally
                {
                    if (!completed)
                    {
                        global::Module1.delete(memory, 192);
                    }
                }
                this._sfd = descriptor;
                global::System.GC.KeepAlive(this);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// _sfd stays null, so DeleteImpl skips release and rw or mk receive null.
        /// </summary>
        public ScaledFftDescriptor()
        {
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            global::WaveFieldLib.ScaledFftDescriptor* native = this._sfd;
            if (native != null)
            {
                // rv runs before the block is given back with the 192 count it was requested with.
                global::Module1.rv(native);
                global::Module1.delete((void*)native, 192);
            }
            this._sfd = null;
        }

        public bool IsCompatibleWith(int nx, int ny, double s0, double t0)
        {
            // Forwards _sfd as it is, including null after Dispose or after the parameterless
            // constructor.
            bool result = global::Module1.rw(this._sfd, nx, ny, s0, t0);
            global::System.GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Compares the native descriptors; a null operand equals only null.
        /// </summary>
        public static bool operator ==(ScaledFftDescriptor lhs, ScaledFftDescriptor rhs)
        {
            if (lhs is null || rhs is null) return lhs is null && rhs is null;
            // The operator is picked by static type. Two ShiftedFresnelPropDescriptor objects held
            // in ScaledFftDescriptor variables come here and compare their _sfd pointers, which
            // are both null.
            return global::Module1.mk(lhs._sfd, rhs._sfd);
        }

        public static bool operator !=(ScaledFftDescriptor lhs, ScaledFftDescriptor rhs)
        {
            return !(lhs == rhs);
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // A return inside the try still runs the finally, so base.Dispose(true) follows Delete
            // on every path, including when Delete throws.
            if (disposing)
            {
                try
                {
                    this.Delete();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            // The finalizing path has the same order: this class releases first, then the base is
            // disposed with false.
            try
            {
                this.DeleteImpl();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
