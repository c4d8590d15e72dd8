using System;

namespace Wfl
{
    /// <summary>
    /// A plane given by an origin and a normal; the base of FieldParam, whose native parameters
    /// begin with a plane.
    /// </summary>
    public unsafe class Plane : IDisposable
    {
        internal global::WaveFieldLib.Plane* _plane;

        /// <summary>For FieldParam and WaveField, which point _plane into their own memory.</summary>
        protected Plane()
        {
        }

        public Plane(Vector origin, Vector normal)
        {
            var memory = (global::WaveFieldLib.Plane*)global::Module1.@new(48);
            this._plane = global::Module1.ConstructPlane(memory, origin._vector, normal._vector);
            GC.KeepAlive(this);
        }

        /// <summary>The origin, borrowing this plane's memory: setting its X, Y, Z moves the plane.</summary>
        public Vector Origin
        {
            get { return new Vector(global::Module1.PlaneOrigin(this._plane)); }
        }

        /// <summary>The normal, borrowing this plane's memory.</summary>
        public Vector Normal
        {
            get { return new Vector(global::Module1.PlaneNormal(this._plane)); }
        }

        /// <summary>Frees the plane this object made; FieldParam clears _plane before it gets here.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._plane != null)
            {
                global::Module1.delete((void*)this._plane, 48);
                this._plane = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
