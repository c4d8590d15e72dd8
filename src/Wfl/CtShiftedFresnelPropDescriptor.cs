/*
 * Owns one native descriptor built from a distance plus either a FieldParam or explicit nx, ny,
 * px, py and wavelength. Each constructor requests a block, builds the descriptor in it through
 * Module1.hp, and gives the block back if that call throws; the wrapper keeps the pointer that hp
 * returns. IsCompatibleWith forwards the same two parameter sets to Module1.ho. Dispose runs
 * Module1.hn before giving the block back.
 */
using System;

namespace Wfl
{
    public unsafe class CtShiftedFresnelPropDescriptor: IDisposable
    {
        public unsafe CtShiftedFresnelPropDescriptor(double distance, FieldParam source)
        {
            global::WaveFieldLib.CtShiftedFresnelPropDescriptor* memory = ((global::WaveFieldLib.CtShiftedFresnelPropDescriptor*)global::Module1.@new(504));
            // completed turns true only after hp returns. If hp throws, completed is still false,
            // the finally gives the 504-byte block back, and the exception leaves the constructor
            // with _csfpd never assigned.
            bool completed = false;
            global::WaveFieldLib.CtShiftedFresnelPropDescriptor* descriptor;
            try
            {
                if (memory != null)
                {
                    descriptor = global::Module1.hp(memory, distance, source._fieldparam);
                    completed = true;
                }
                else
                {
                    // A null block skips hp entirely. The wrapper then holds null, and DeleteImpl
                    // later skips it.
                    descriptor = null;
                    completed = true;
                }
            }
            finally
            {
                if (!completed)
                {
                    global::Module1.delete(memory, 504);
                }
            }
            // The stored pointer is the one hp returned, not memory itself, and DeleteImpl
            // releases that returned pointer.
            this._csfpd = descriptor;
            global::System.GC.KeepAlive(this);
        }

        public unsafe CtShiftedFresnelPropDescriptor(double distance, int nx, int ny, double px, double py, double wavelength)
        {
            global::WaveFieldLib.CtShiftedFresnelPropDescriptor* memory = ((global::WaveFieldLib.CtShiftedFresnelPropDescriptor*)global::Module1.@new(504));
            bool completed = false;
            global::WaveFieldLib.CtShiftedFresnelPropDescriptor* descriptor;
            try
            {
                if (memory != null)
                {
                    descriptor = global::Module1.hp(memory, distance, nx, ny, px, py, wavelength);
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
                    global::Module1.delete(memory, 504);
                }
            }
            this._csfpd = descriptor;
            global::System.GC.KeepAlive(this);
        }

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            global::WaveFieldLib.CtShiftedFresnelPropDescriptor* native = this._csfpd;
            // The null check together with the reset to null below makes a second Dispose a no-op.
            if (native != null)
            {
                global::Module1.hn(native);
                global::Module1.delete((void*)native, 504);
            }
            this._csfpd = null;
        }

        public bool IsCompatibleWith(double distance, FieldParam source)
        {
            // There is no null check here. After Dispose, the null _csfpd is what reaches
            // Module1.ho.
            bool result = global::Module1.ho(this._csfpd, distance, source._fieldparam);
            global::System.GC.KeepAlive(this);
            return result;
        }

        public bool IsCompatibleWith(double distance, int nx, int ny, double px, double py, double wavelength)
        {
            bool result = global::Module1.ho(this._csfpd, distance, nx, ny, px, py, wavelength);
            global::System.GC.KeepAlive(this);
            return result;
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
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

        private unsafe global::WaveFieldLib.CtShiftedFresnelPropDescriptor* _csfpd;
    }
}
