/*
 * Wraps a native 48-byte line built from the vector data of a point and a direction. The
 * constructor allocates and fills the block; Dispose frees it with the same size and clears the
 * pointer.
 */
using System;

namespace Wfl
{
    /// <summary>A line through a point along a direction.</summary>
    public unsafe class Line : IDisposable
    {
        internal global::WaveFieldLib.Line* _line;

        public Line(Point point, Vector direction)
        {
            var memory = (global::WaveFieldLib.Line*)global::Module1.@new(48);
            this._line = global::Module1.ConstructLine(memory, point._vector, direction._vector);
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            global::Module1.delete((void*)this._line, 48);
            this._line = null;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
