using System;

namespace Wfl
{
    /// <summary>
    /// A double-precision complex value handed to the field operators and GetSnr; it owns a
    /// 16-byte native block.
    /// </summary>
    public unsafe class ComplexDouble : IDisposable
    {
        internal global::WaveFieldLib.ComplexDouble* _complexdouble;

        public ComplexDouble(double re, double im)
        {
            var memory = (global::WaveFieldLib.ComplexDouble*)global::Module1.@new(16);
            this._complexdouble = global::Module1.ConstructComplexDouble(memory, re, im);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            global::Module1.delete((void*)this._complexdouble, 16);
            this._complexdouble = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
