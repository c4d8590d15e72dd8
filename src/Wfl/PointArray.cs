/*
 * Holds a native point list for the polygon and triangle drawing members. The constructor
 * allocates a 16-byte header sized for the given count and copies each point's coordinates in
 * order. Dispose releases the element storage before the header.
 */
using System;

namespace Wfl
{
    /// <summary>Points of a polygon or triangle for the drawing members, in field coordinates.</summary>
    public unsafe class PointArray : IDisposable
    {
        internal global::WaveFieldLib.PointArray* _pointarray;

        public PointArray(params Point[] points)
        {
            var memory = (global::WaveFieldLib.PointArray*)global::Module1.@new(16);
            this._pointarray = global::Module1.ConstructPointArray(memory, points.Length);
            for (int i = 0; i < points.Length; i++)
            {
                global::Module1.SetPointArrayElement(this._pointarray, i, points[i]._vector);
            }
            GC.KeepAlive(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The null check makes a second Dispose do nothing.
            if (this._pointarray != null)
            {
                global::Module1.DestroyPointArray(this._pointarray);
                global::Module1.delete((void*)this._pointarray, 16);
                this._pointarray = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
