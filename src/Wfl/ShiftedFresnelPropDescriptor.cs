/*
 * Adds the shifted-Fresnel native object, stored in _sfpd, on top of ScaledFftDescriptor. Each
 * constructor requests a block and keeps the pointer that
 * Module1.ConstructShiftedFresnelPropDescriptor returns. IsCompatibleWith forwards to Module1.rz
 * and equality to Module1.og. Dispose releases _sfpd first and then chains into
 * ScaledFftDescriptor.Dispose, which in turn chains into WaveField.
 */
using System;

namespace Wfl
{
    /// <summary>
    /// Adds a shifted-Fresnel descriptor pointer beside the inherited FFT one; the constructors take
    /// the parameters of the two IsCompatibleWith overloads.
    /// </summary>
    [global::System.Reflection.DefaultMember("Item")]
    public unsafe class ShiftedFresnelPropDescriptor : ScaledFftDescriptor
    {
        internal global::WaveFieldLib.ShiftedFresnelPropDescriptor* _sfpd = null;

        public ShiftedFresnelPropDescriptor(double distance, double destPx, double destPy, WaveField source)
        {
            // No base constructor is named, so ScaledFftDescriptor() runs first and _sfd stays
            // null. The pointer stored is the one returned by the construct call, not memory
            // itself.
            var memory = (global::WaveFieldLib.ShiftedFresnelPropDescriptor*)global::Module1.@new(192);
            this._sfpd = global::Module1.ConstructShiftedFresnelPropDescriptor(memory, distance, destPx, destPy, source._wavefield);
            global::System.GC.KeepAlive(this);
        }

        public ShiftedFresnelPropDescriptor(double distance, double destPx, double destPy, double sourcePx, double sourcePy, double wavelength, int nx, int ny)
        {
            var memory = (global::WaveFieldLib.ShiftedFresnelPropDescriptor*)global::Module1.@new(192);
            this._sfpd = global::Module1.ConstructShiftedFresnelPropDescriptor(memory, distance, destPx, destPy, sourcePx, sourcePy, wavelength, nx, ny);
            global::System.GC.KeepAlive(this);
        }
        

        private void Delete()
        {
            this.DeleteImpl();
        }

        private unsafe void DeleteImpl()
        {
            global::WaveFieldLib.ShiftedFresnelPropDescriptor* native = this._sfpd;
            // The null test and the reset below make repeat disposal skip the native calls.
            if (native != null)
            {
                // ry runs before the 192-byte block is given back.
                global::Module1.ry(native);
                global::Module1.delete((void*)native, 192);
            }
            this._sfpd = null;
        }

        public bool IsCompatibleWith(double distance, double destPx, double destPy, WaveField source)
        {
            // source._wavefield is read here, so a null source throws before Module1.rz is called.
            bool result = global::Module1.rz(this._sfpd, distance, destPx, destPy, source._wavefield);
            global::System.GC.KeepAlive(this);
            return result;
        }

        public  bool IsCompatibleWith(double distance, double destPx, double destPy, double sourcePx, double sourcePy, double wavelength, int nx, int ny)
        {
            bool result = global::Module1.rz(this._sfpd, distance, destPx, destPy, sourcePx, sourcePy, wavelength, nx, ny);
            global::System.GC.KeepAlive(this);
            return result;
        }

        public static bool operator ==(ShiftedFresnelPropDescriptor lhs, ShiftedFresnelPropDescriptor rhs)
        {
            // "is null" does not call back into this overload, so this test cannot recurse.
            if (lhs is null || rhs is null) return lhs is null && rhs is null;
            return global::Module1.og(lhs._sfpd, rhs._sfpd);
        }

        public static bool operator !=(ShiftedFresnelPropDescriptor lhs, ShiftedFresnelPropDescriptor rhs)
        {
            return !(lhs == rhs);
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose() trace: Delete clears _sfpd, then the finally calls
                // ScaledFftDescriptor.Dispose(true). Its DeleteImpl skips the null _sfd, and its
                // own finally reaches WaveField's Dispose(true).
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
            try
            {
                // On the finalizing path this class releases first, and then the chain continues
                // with false.
                this.DeleteImpl();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
