/*
 * Wraps two native structures, a field parameter block and a spherical wave descriptor, in
 * disposable managed classes that own their native memory. Most instance members of FieldParam
 * pass _fieldparam to a Module1 routine and then call GC.KeepAlive(this), so the wrapper stays
 * reachable until the native call has returned. Native blocks are obtained from Module1.@new and
 * returned to Module1.delete with the same size. If initialising a fresh block throws, the
 * constructor frees it at once. Release goes through ReleaseNative, which nulls the pointers so a
 * repeated release does nothing. Static members of FieldParam work without any instance pointer.
 */
using System;
using System.Runtime.ExceptionServices;


namespace Wfl{
    [System.Reflection.DefaultMember("Item")]
    public unsafe class FieldParam : Plane{
        internal WaveFieldLib.FieldParam* _fieldparam;
        public double Wavelength{
            get{
                // The value comes from the native block through Module1. The KeepAlive that
                // follows keeps this object alive until the call is done, so the release path
                // cannot free _fieldparam while the native code still reads it.
                var retval= Module1.lx(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.ly(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        public double Wavenumber{
            get{
                var retval= Module1.lz(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.ma(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        public int Nx{
            get{
                // Unlike Wavelength, this getter dereferences the int pointer the routine returns,
                // and writes go through a separate setter routine instead of that pointer.
                var retval= *Module1.md(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.mb(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        public int Ny{
            get{
                var retval= *Module1.me(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.mc(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        public double Px{
            get{
                // Px and Py follow the same pattern as Nx and Ny: the getter dereferences a
                // returned double pointer, and the setter calls its own routine.
                var retval= *Module1.mh(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.mf(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        public double Py{
            get{
                var retval= *Module1.mi(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
            set{
                Module1.mg(this._fieldparam, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>For WaveField, which points the parameters into its own memory.</summary>
        protected FieldParam(){
        }
        public FieldParam(FieldParam fp){
            bool constructed=false;
            try{
                // Raw memory is reserved first and initialised from fp's block only if the
                // reservation gave a non-null pointer. Otherwise native stays null and the object
                // holds no block.
                var allocated= (WaveFieldLib.FieldParam*)Module1.@new((ulong)(sizeof(WaveFieldLib.FieldParam)));
                bool created=false;
                WaveFieldLib.FieldParam* native;
                try{
                    // created is set only after the initialising call returns. If that call
                    // throws, the finally below returns the still-uninitialised block to
                    // Module1.delete.
                    native= allocated!=null
                    ? Module1.jl(allocated, fp._fieldparam)
                    : (WaveFieldLib.FieldParam*)null; created=true;
                } finally{
                    if (!created){ Module1.delete((void*)allocated, (ulong)(sizeof(WaveFieldLib.FieldParam)));
                    }
                }
                this._fieldparam=native;
                // The base Plane pointer is aimed at the same block, so both views see the same
                // data; ReleaseNative must free it only once.
                this._plane=(WaveFieldLib.Plane*)native;
                GC.KeepAlive(this);
                constructed=true;
            } finally{
                // If anything above threw, the base part is disposed here before the exception
                // leaves the constructor, because the caller never gets an object to dispose.
                if (!constructed){ base.Dispose(true); }
            }
        }
        private void DisposeManaged(){
            ReleaseNative();
        }
        private void ReleaseNative(){
            // Frees the copy constructor's block; WaveField clears _fieldparam before it gets
            // here, as its parameters lie in the field's own block. The base plane pointer points
            // into the same block, so it is only cleared.
            if (this._fieldparam!=null){ Module1.delete((void*)this._fieldparam, (ulong)(sizeof(WaveFieldLib.FieldParam))); }
            // Nulling both pointers makes a second call, for example Dispose followed by the
            // non-disposing path, skip the delete.
            this._fieldparam=null;
            this._plane=null;
        }
        public static void SetDefault(int nx, int ny, double px, double py, double lmd){
            // The static overloads take no instance, so no KeepAlive is needed. Each forwards to
            // the Module1.nq overload with the same number of arguments.
            Module1.nq(nx, ny, px, py, lmd);
        }
        public static void SetDefault(int nx, int ny, double px, double py){
            Module1.nq(nx, ny, px, py);
        }
        public static void SetDefault(int nx, int ny, double pxy){
            Module1.nq(nx, ny, pxy);
        }
        public static void SetDefault(int nx, int ny){
            Module1.nq(nx, ny);
        }
        public static void SetDefault(int nxy){
            Module1.nq(nxy);
        }
        public static double DefaultWavelength{
            // These static defaults are read and written through Module1 with no instance pointer
            // involved.
            get{ return Module1.ns(); }
            set{ Module1.nr(value); }
        }
        public static int DefaultNx{
            get{ return Module1.nu(); }
            set{ Module1.nt(value); }
        }
        public static int DefaultNy{
            get{ return Module1.nw(); }
            set{ Module1.nv(value); }
        }
        public static double DefaultPx{
            get{ return Module1.oa(); }
            set{ Module1.nz(value); }
        }
        public static double DefaultPy{
            get{ return Module1.ob(); }
            set{ Module1.SetDefaultPy(value); }
        }
        public long GetN(){
            // The count is returned as a long, and N simply forwards here.
            var retval= Module1.jk(this._fieldparam);
            GC.KeepAlive(this);
            return retval;
        }
        public long N{
            get{ return GetN(); }
        }
        public double XCoordinate(int i){
            // Converts grid index i to an x coordinate in the native block. IndexOfX and IndexOfY
            // map coordinates back to indices.
            var retval= Module1.io(this._fieldparam, i);
            GC.KeepAlive(this);
            return retval;
        }
        public double YCoordinate(int j){
            var retval= Module1.il(this._fieldparam, j);
            GC.KeepAlive(this);
            return retval;
        }
        public int IndexOfX(double x){
            var retval= Module1.ik(this._fieldparam, x);
            GC.KeepAlive(this);
            return retval;
        }
        public int IndexOfY(double y){
            var retval= Module1.ih(this._fieldparam, y);
            GC.KeepAlive(this);
            return retval;
        }
        public double MaxX{
            get{
                var retval= Module1.ig(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public double MinX{
            get{
                var retval= Module1.ie(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public double MaxY{
            get{
                var retval= Module1.id(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public double MinY{
            get{
                var retval= Module1.ic(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public double Width{
            get{
                var retval= Module1.ib(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public double Height{
            get{
                var retval= Module1.ia(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsRealSpace{
            get{
                // The Is* flags are all read from the native block on every access; none of them
                // is cached in the wrapper.
                var retval= Module1.hz(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsComplexAmplitude{
            get{
                var retval= Module1.hy(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsFourierSpace{
            get{
                var retval= Module1.hx(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsSpectrum{
            get{
                var retval= Module1.hw(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsComplexForm{
            get{
                var retval= Module1.hv(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public bool IsPolarForm{
            get{
                var retval= Module1.hu(this._fieldparam);
                GC.KeepAlive(this);
                return retval;
            }
        }
        public WFL_RECT Window{
            set{
                // value._wflrect is read before the call, so a null rectangle raises
                // NullReferenceException in managed code.
                Module1.hs(this._fieldparam, value._wflrect);
                GC.KeepAlive(this);
            }
        }
        public FieldParam SetWindow(double left, double right){
            // The two-argument forms pass zero for bottom and top. Every SetWindow form returns
            // this so calls can be chained.
            Module1.hs(this._fieldparam, left, right, 0d, 0d);
            GC.KeepAlive(this);
            return this;
        }
        public FieldParam SetWindow(double left, double right, double bottom, double top){
            Module1.hs(this._fieldparam, left, right, bottom, top);
            GC.KeepAlive(this);
            return this;
        }
        public FieldParam SetWindow(int left, int right){
            // These int overloads reach a separate int-typed Module1.hs overload, not the double
            // one.
            Module1.hs(this._fieldparam, left, right, 0, 0);
            GC.KeepAlive(this);
            return this;
        }
        public FieldParam SetWindow(int left, int right, int bottom, int top){
            Module1.hs(this._fieldparam, left, right, bottom, top);
            GC.KeepAlive(this);
            return this;
        }
        public FieldParam SetWindowMax(){
            Module1.hr(this._fieldparam);
            GC.KeepAlive(this);
            return this;
        }
        public FieldParam SetWindowCommon(FieldParam signal){
            // signal must not be null, since its _fieldparam is read before the native call.
            Module1.hq(this._fieldparam, signal._fieldparam);
            GC.KeepAlive(this);
            return this;
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing){
            // On the disposing path, base.Dispose(true) sits in a finally so the base still cleans
            // up if releasing the native block throws. The return keeps control from falling into
            // the non-disposing branch.
            if (disposing){
                try{
                    DisposeManaged();
                } finally{
                    base.Dispose(true);
                }
                return;
            }
            try{
                // Without disposing, only the native block is released before the base runs its
                // own non-disposing cleanup.
                ReleaseNative();
            } finally{
                base.Dispose(false);
            }
        }
    }
    public unsafe class SphericalWaveDescriptor : System.IDisposable{
        internal WaveFieldLib.SphericalWaveDescriptor* descriptor;
        public SphericalWaveDescriptor(double wavelength, double px, double py, Vector @ref){
            // Same pattern as FieldParam: reserve raw memory, initialise it from wavelength, px,
            // py and the reference vector's native pointer, and free it if initialisation throws.
            var allocated= (WaveFieldLib.SphericalWaveDescriptor*)Module1.@new((ulong)(sizeof(WaveFieldLib.SphericalWaveDescriptor)));
            bool created=false;
            WaveFieldLib.SphericalWaveDescriptor* native;
            try{
                native= allocated!=null
                ? Module1.oh(allocated, wavelength, px, py, @ref._vector)
                : (WaveFieldLib.SphericalWaveDescriptor*)null; created=true;
            } finally{
                if (!created){ Module1.delete((void*)allocated, (ulong)(sizeof(WaveFieldLib.SphericalWaveDescriptor))); }
            }
            // No outer guard is needed because this class has no base part to undo when
            // construction fails.
            this.descriptor=native;
            GC.KeepAlive(this);
        }
        private void DisposeManaged(){
            ReleaseNative();
        }
        private void ReleaseNative(){
            // The pointer is passed to Module1.sc before the memory itself is returned to
            // Module1.delete. It is then nulled so a repeated release skips both calls.
            var native= this.descriptor;
            if (native!=null){
                Module1.sc(native);
                Module1.delete((void*)native, (ulong)(sizeof(WaveFieldLib.SphericalWaveDescriptor)));
            }
            this.descriptor=null;
        }
        /// <summary>
        /// A null operand equals only null; otherwise both descriptors are compared.
        /// </summary>
        public static bool operator ==(SphericalWaveDescriptor lhs, SphericalWaveDescriptor rhs){
            if (lhs is null || rhs is null){ return lhs is null && rhs is null; }
            // Two non-null wrappers are compared through their native pointers in Module1.ml, not
            // by managed reference.
            return Module1.ml(lhs.descriptor, rhs.descriptor);
        }
        public static bool operator !=(SphericalWaveDescriptor lhs, SphericalWaveDescriptor rhs){
            // Defined through == so that both operators apply the same null rule.
            return !(lhs == rhs);
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing){
            if (disposing){
                // Both branches end in ReleaseNative; this class keeps no other managed state to
                // drop.
                DisposeManaged();
            } else{
                ReleaseNative();
            }
        }
        public void Dispose(){
            Dispose(true);
            // After explicit disposal the runtime is told not to finalize the object, because its
            // block has already been released.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
