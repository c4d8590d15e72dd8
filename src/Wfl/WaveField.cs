/*
 * Wraps a natively allocated WaveFieldLib.WaveField in a managed class. The constructor allocates
 * and constructs the native block, and almost every member forwards to one Module1 call on the
 * _wavefield pointer. Dispose tears that block down and frees it. Instance methods call
 * GC.KeepAlive(this) after the native call, and most of them return this so calls chain, as in
 * field.Init().Clear(). Overloads fill in omitted arguments with fixed defaults (DefaultInterpol,
 * DefaultWindowFunc, 1, 1.0, 2.0, true) before reaching the same native call. The base-class
 * pointers _fieldparam and _plane alias the same block, so after Dispose the wrapper must not be
 * used, since _wavefield is then null and no member here checks it.
 */
namespace Wfl
{
    using System;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using WaveFieldLib;

    /// <summary>
    /// DefaultMember names Item as the default member, which reflection and late-bound callers
    /// treat as the type's indexer.
    /// </summary>
    [DefaultMember("Item")]
    public class WaveField : FieldParam
    {
        /// <summary>
        /// On .NET Framework this attribute lets the method's exception handling also apply to
        /// corrupted-state exceptions, so the finally blocks can still reach base.Dispose if a
        /// native release raises one.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // In the standard dispose pattern the flag is true for an explicit Dispose and false
            // on the finalizer path. Both branches end in ReleaseNative; the true branch goes
            // there through ReleaseAll.
            if (disposing)
            {
                try
                {
                    // ReleaseAll is the hook for explicit disposal; it has nothing beyond the
                    // native block to release, so it only forwards.
                    this.ReleaseAll();
                }
                finally
                {
                    // The finally makes the base class run its own disposal with the same flag
                    // even if releasing the native block throws.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    // On the finalizer path only the native block is released; no other managed
                    // object is touched.
                    this.ReleaseNative();
                }
                finally
                {
                    // As above, the base disposal runs whatever happens in ReleaseNative, this
                    // time with false.
                    base.Dispose(false);
                }
            }
        }

        private unsafe void ReleaseAll()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Safe to call more than once: the first call frees the block and nulls the pointer, and
        /// later calls find null and skip both native calls.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // The pointer is copied to a local so the same address is passed to Module1.za and
            // then to Module1.delete.
            WaveFieldLib.WaveField* field = this._wavefield;
            if (field != null)
            {
                Module1.za(field);
                // The size 176 matches the Module1.@new(176) in the constructor, so the two must
                // change together.
                Module1.delete(field, 176);
                // Clearing the field is what lets the null check above stop a second free, for
                // example when an explicit Dispose is followed by the finalizer.
                this._wavefield = null;
            }
            // _fieldparam pointed at the same block, so it is cleared as well; this happens even
            // when _wavefield was already null.
            this._fieldparam = null;
        }

        /// <summary>A field of the library defaults; its FieldParam and Plane parts point into it.</summary>
        public unsafe WaveField()
        {
            // Obtains a 176-byte block, which is constructed in place on the next line and later
            // released with the same size by ReleaseNative.
            WaveFieldLib.WaveField* field = (WaveFieldLib.WaveField*)Module1.@new(176);
            // The pointer returned by ConstructWaveField becomes _wavefield, while the two base
            // pointers below use the raw allocation address field.
            this._wavefield = Module1.ConstructWaveField(field);
            // The FieldParam base works through _fieldparam, so aiming it at the same block lets
            // inherited members act on this field; it must not be freed on its own.
            this._fieldparam = (WaveFieldLib.FieldParam*)field;
            // _plane likewise names the same block, so the three pointers are only valid until
            // ReleaseNative frees it.
            this._plane = (WaveFieldLib.Plane*)field;
        }

        /// <summary>
        /// The KeepAlive that follows each native call keeps the wrapper reachable until the call
        /// returns, so the finalizer cannot free _wavefield while native code is still using it.
        /// </summary>
        public unsafe void SetReuseMemory(int m)
        {
            Module1.yz(this._wavefield, m);
            GC.KeepAlive(this);
        }

        public unsafe WaveField Init()
        {
            // The parameterless Init passes a null Complex pointer where Init(Complex) passes
            // d._complex; both return this.
            Module1.yy(this._wavefield, null);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Init(Complex d)
        {
            // d must wrap a valid pointer, because d._complex is passed without a check.
            Module1.yy(this._wavefield, d._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField InitNxNy()
        {
            // Only the field pointer is passed; the result returns this for chaining.
            Module1.yx(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe Complex GetDataPointer()
        {
            // The (0, 0) arguments only serve to build the wrapper. Its _complex is replaced
            // straight away by the pointer yw returns, so the result refers to that location and
            // not to a fresh 0+0i value.
            Complex result = new Complex(0f, 0f);
            result._complex = Module1.yw(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe WaveField Clear()
        {
            // Returns this so it can start a chain such as field.Clear().SetConst(c).
            Module1.yv(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField CopyParam(WaveField source)
        {
            // The copy goes into a brand-new WaveField, and this instance is neither read nor
            // changed, so a.CopyParam(b) ignores a. The caller owns the returned field and must
            // dispose it.
            WaveField copy = new WaveField();
            // Both pointers are cast to FieldParam* as yu takes them. source must still be live,
            // or its null _wavefield is passed.
            Module1.yu(((WaveFieldLib.FieldParam*) copy._wavefield), ((WaveFieldLib.FieldParam*) source._wavefield));
            GC.KeepAlive(this);
            return copy;
        }

        public unsafe WaveField CopyParamAll(WaveField source)
        {
            // Same shape as CopyParam but through yt; the result is again a new field, not this.
            WaveField copy = new WaveField();
            Module1.yt(((WaveFieldLib.FieldParam*) copy._wavefield), ((WaveFieldLib.FieldParam*) source._wavefield));
            GC.KeepAlive(this);
            return copy;
        }

        public unsafe WaveField CopyData(WaveField source)
        {
            // Unlike the CopyParam pair, CopyData writes into this and returns it; source must be
            // undisposed.
            Module1.ys(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Add(WaveField wf)
        {
            // wf's pointer goes straight through, so wf must be a live field; this is returned for
            // chaining.
            Module1.yp(this._wavefield, wf._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Multiply(WaveField wf)
        {
            // Same pattern as Add, through yo.
            Module1.yo(this._wavefield, wf._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingAdd(WaveField wf)
        {
            // When interpol is omitted, DefaultInterpol is used. The overload below converts the
            // public Interpol by a plain cast, so the public and native enums must keep matching
            // numeric values.
            Module1.yn(this._wavefield, wf._wavefield, DefaultInterpol);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingAdd(WaveField wf, Interpol interpol)
        {
            Module1.yn(this._wavefield, wf._wavefield, ((WaveFieldLib.Interpol) interpol));
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingMultiply(WaveField wf)
        {
            // Same default filling as ResamplingAdd, but through ym.
            Module1.ym(this._wavefield, wf._wavefield, DefaultInterpol);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingMultiply(WaveField wf, Interpol interpol)
        {
            Module1.ym(this._wavefield, wf._wavefield, ((WaveFieldLib.Interpol) interpol));
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingCopy(WaveField source)
        {
            // clear defaults to true in the two shorter overloads; only the three-argument form
            // can pass false.
            Module1.yl(this._wavefield, source._wavefield, DefaultInterpol, true);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingCopy(WaveField source, Interpol interpol)
        {
            Module1.yl(this._wavefield, source._wavefield, ((WaveFieldLib.Interpol) interpol), true);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ResamplingCopy(WaveField source, Interpol interpol, [MarshalAs(UnmanagedType.U1)] bool clear)
        {
            // The caller's clear flag goes to yl unchanged.
            Module1.yl(this._wavefield, source._wavefield, ((WaveFieldLib.Interpol) interpol), clear);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe float Real(int i, int j)
        {
            // yk returns a float pointer for cell (i, j), which is dereferenced here. The value is
            // copied out before KeepAlive, and no bounds check on i or j is done on the managed
            // side.
            float result = *Module1.yk(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe float Imag(int i, int j)
        {
            // Same as Real, through yj.
            float result = *Module1.yj(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetReal(int i, int j)
        {
            // GetReal and GetImag take the native double result directly, rather than
            // dereferencing a float pointer as Real and Imag do.
            double result = Module1.yi(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetImag(int i, int j)
        {
            double result = Module1.yh(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitude(int i, int j)
        {
            // Amplitude and intensity readers return the native double for (i, j) unchanged.
            double result = Module1.yg(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetIntensity(int i, int j)
        {
            double result = Module1.ye(this._wavefield, i, j);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe WaveField SetReal(int i, int j, double val)
        {
            // Setters pass (i, j, val) straight through and return this, so they chain:
            // f.SetReal(0, 0, 1).SetImag(0, 0, 0).
            Module1.ya(this._wavefield, i, j, val);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetImag(int i, int j, double val)
        {
            Module1.xz(this._wavefield, i, j, val);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetAmplitude(int i, int j, double val)
        {
            Module1.xy(this._wavefield, i, j, val);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetPhase(int i, int j, double val)
        {
            Module1.xx(this._wavefield, i, j, val);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetIntensity(int i, int j, double val)
        {
            Module1.xw(this._wavefield, i, j, val);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConst(Complex val)
        {
            // The SetConst family gives a single value to its own native call; val._complex is
            // read without a null check.
            Module1.xv(this._wavefield, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstReal(double rl)
        {
            Module1.xu(this._wavefield, rl);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstImag(double im)
        {
            Module1.xt(this._wavefield, im);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstAmplitude(double rl)
        {
            Module1.xs(this._wavefield, rl);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstPhase(double im)
        {
            Module1.xr(this._wavefield, im);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstWin(Complex val)
        {
            // The Win variants use native calls separate from the plain SetConst ones, and
            // SetConstWinReal goes to a Module1 member of the same name.
            Module1.xq(this._wavefield, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstWinReal(double rl)
        {
            Module1.SetConstWinReal(this._wavefield, rl);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstWinImag(double im)
        {
            Module1.xp(this._wavefield, im);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstWinAmplitude(double rl)
        {
            Module1.xo(this._wavefield, rl);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetConstWinPhase(double im)
        {
            Module1.xn(this._wavefield, im);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField TransferWindow(WaveField source)
        {
            // Reads from source and writes into this; source must be undisposed.
            Module1.xm(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public static unsafe WaveField operator +(WaveField lhs, ComplexDouble rhs)
        {
            // Operators change lhs in place and return that same object, so after var c = a + b, c
            // and a are one field.
            Module1.oy(lhs._wavefield, rhs._complexdouble);
            return lhs;
        }

        public static unsafe WaveField operator +(WaveField lhs, WaveField rhs)
        {
            // Both + overloads reach oy; which native overload is chosen depends on whether rhs
            // supplies a ComplexDouble or a WaveField pointer.
            Module1.oy(lhs._wavefield, rhs._wavefield);
            return lhs;
        }

        public static unsafe WaveField operator -(WaveField lhs, ComplexDouble rhs)
        {
            // Subtraction mirrors addition through oz, and lhs is again modified in place.
            Module1.oz(lhs._wavefield, rhs._complexdouble);
            return lhs;
        }

        public static unsafe WaveField operator -(WaveField lhs, WaveField rhs)
        {
            Module1.oz(lhs._wavefield, rhs._wavefield);
            return lhs;
        }

        public static unsafe WaveField operator *(WaveField lhs, double rhs)
        {
            // All three * overloads (double, ComplexDouble, WaveField) reach mj, so a * 2.0
            // changes a itself.
            Module1.mj(lhs._wavefield, rhs);
            return lhs;
        }

        public static unsafe WaveField operator *(WaveField lhs, ComplexDouble rhs)
        {
            Module1.mj(lhs._wavefield, rhs._complexdouble);
            return lhs;
        }

        public static unsafe WaveField operator *(WaveField lhs, WaveField rhs)
        {
            Module1.mj(lhs._wavefield, rhs._wavefield);
            return lhs;
        }

        public static unsafe WaveField operator /(WaveField lhs, double rhs)
        {
            // Division mirrors multiplication through ox, also in place on lhs.
            Module1.ox(lhs._wavefield, rhs);
            return lhs;
        }

        public static unsafe WaveField operator /(WaveField lhs, ComplexDouble rhs)
        {
            Module1.ox(lhs._wavefield, rhs._complexdouble);
            return lhs;
        }

        public static unsafe WaveField operator /(WaveField lhs, WaveField rhs)
        {
            Module1.ox(lhs._wavefield, rhs._wavefield);
            return lhs;
        }

        public unsafe WaveField ShiftZeroFill(Axis axis, double dxy)
        {
            // The Axis overload gives one axis and one offset, while the two-double overload below
            // gives both offsets to an overload of the same wc.
            Module1.wc(this._wavefield, ((WaveFieldLib.Axis) axis), dxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftZeroFill(double dx, double dy)
        {
            Module1.wc(this._wavefield, dx, dy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SwitchQuadrant()
        {
            Module1.wb(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ImageRotation(int n)
        {
            // n is forwarded unchanged; no range check is done here.
            Module1.wa(this._wavefield, n);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Transpose()
        {
            // The parameterless Transpose passes interval = true.
            Module1.vz(this._wavefield, true);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Transpose([MarshalAs(UnmanagedType.U1)] bool interval)
        {
            Module1.vz(this._wavefield, interval);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Rotate(WaveField source, RMatrix crmat)
        {
            // Without an SFrequency, null is passed in its place, interpolation falls back to
            // DefaultInterpol, and Jacobian is false.
            Module1.vy(this._wavefield, source._wavefield, crmat._rmatrix, null, DefaultInterpol, false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Rotate(WaveField source, RMatrix crmat, SFrequency c)
        {
            // c must wrap a valid pointer; its _sfrequency is cast to the native type.
            Module1.vy(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), DefaultInterpol, false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Rotate(WaveField source, RMatrix crmat, SFrequency c, Interpol ip)
        {
            Module1.vy(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), ((WaveFieldLib.Interpol) ip), false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Rotate(WaveField source, RMatrix crmat, SFrequency c, Interpol ip, [MarshalAs(UnmanagedType.U1)] bool Jacobian)
        {
            // This is the only Rotate overload that lets Jacobian be true.
            Module1.vy(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), ((WaveFieldLib.Interpol) ip), Jacobian);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField RotateFs(WaveField source, RMatrix crmat)
        {
            // RotateFs fills in its defaults exactly as Rotate does, but calls vx.
            Module1.vx(this._wavefield, source._wavefield, crmat._rmatrix, null, DefaultInterpol, false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField RotateFs(WaveField source, RMatrix crmat, SFrequency c)
        {
            Module1.vx(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), DefaultInterpol, false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField RotateFs(WaveField source, RMatrix crmat, SFrequency c, Interpol ip)
        {
            Module1.vx(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), ((WaveFieldLib.Interpol) ip), false);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField RotateFs(WaveField source, RMatrix crmat, SFrequency c, Interpol ip, [MarshalAs(UnmanagedType.U1)] bool Jacobian)
        {
            Module1.vx(this._wavefield, source._wavefield, crmat._rmatrix, ((WaveFieldLib.SFrequency*) c._sfrequency), ((WaveFieldLib.Interpol) ip), Jacobian);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToIntensity()
        {
            // The conversions take no arguments and return this.
            Module1.vw(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToLogIntensity()
        {
            Module1.vv(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToPolarForm()
        {
            Module1.vu(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToComplexForm()
        {
            Module1.vt(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToAbsolute()
        {
            Module1.vs(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Normalize()
        {
            // max defaults to 1.0; Normalize(double) passes the caller's value instead.
            Module1.vr(this._wavefield, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Normalize(double max)
        {
            Module1.vr(this._wavefield, max);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField NormalizeWin()
        {
            // NormalizeWin applies the same 1.0 default through vq.
            Module1.vq(this._wavefield, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField NormalizeWin(double max)
        {
            Module1.vq(this._wavefield, max);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ConvToConjugate()
        {
            Module1.vp(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Embed(int mx, int my)
        {
            // Embed, Extract, ReduceByAverage and ReduceByThinning come in three forms: two
            // factors (mx, my), one shared factor mxy, and none.
            Module1.vo(this._wavefield, mx, my);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Embed()
        {
            // With no argument, 1 goes to the single-factor overload of vo, the same call as
            // Embed(1).
            Module1.vo(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Embed(int mxy)
        {
            Module1.vo(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Extract(int mx, int my)
        {
            // Extract mirrors Embed's three forms, through vn.
            Module1.vn(this._wavefield, mx, my);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Extract()
        {
            Module1.vn(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Extract(int mxy)
        {
            Module1.vn(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Subdivide()
        {
            // Subdivide, EnlargeZeroFill, Pixelation and Replicate have only the one-factor form,
            // which defaults to 1.
            Module1.vl(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Subdivide(int mxy)
        {
            Module1.vl(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField EnlargeZeroFill()
        {
            Module1.vk(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField EnlargeZeroFill(int mxy)
        {
            Module1.vk(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Pixelation()
        {
            Module1.vj(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Pixelation(int mxy)
        {
            Module1.vj(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Replicate()
        {
            Module1.vi(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Replicate(int mxy)
        {
            Module1.vi(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByAverage(int mx, int my)
        {
            // Same three forms as Embed, through vh.
            Module1.vh(this._wavefield, mx, my);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByAverage()
        {
            Module1.vh(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByAverage(int mxy)
        {
            Module1.vh(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByThinning(int mx, int my)
        {
            // Same three forms again, through vg.
            Module1.vg(this._wavefield, mx, my);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByThinning()
        {
            Module1.vg(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ReduceByThinning(int mxy)
        {
            Module1.vg(this._wavefield, mxy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ModRandomPhase(int m)
        {
            // m goes to vf unchanged, the same call ModRamdomPhase(int) makes.
            Module1.vf(this._wavefield, m);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetRandomPhase(int m)
        {
            // This is the same ve call that SetRamdomPhase uses.
            Module1.ve(this._wavefield, m);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetQuadraticPhase(double f)
        {
            // f is forwarded unchanged; MultiplyQuadraticPhase uses vc instead.
            Module1.vd(this._wavefield, f);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField MultiplyQuadraticPhase(double f)
        {
            Module1.vc(this._wavefield, f);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField HardClipPhase(int level)
        {
            // level is forwarded unchanged; the partial-clip variants below add an epsilon.
            Module1.vb(this._wavefield, level);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField HardClipAmplitude(int level)
        {
            Module1.va(this._wavefield, level);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField PartialClipPhase(int level, double epsilon)
        {
            Module1.uz(this._wavefield, level, epsilon);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField PartialClipAmplitude(int level, double epsilon)
        {
            Module1.uy(this._wavefield, level, epsilon);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AddSphericalWaveSqr(SphericalWaveDescriptor swd, double x, double y, double z)
        {
            // Defaults are a = 1.0, InitPhase = 0.0 and DefaultWindowFunc; each longer overload
            // replaces one more of these.
            Module1.ux(this._wavefield, swd.descriptor, x, y, z, 1.0, 0.0, DefaultWindowFunc);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AddSphericalWaveSqr(SphericalWaveDescriptor swd, double x, double y, double z, double a)
        {
            Module1.ux(this._wavefield, swd.descriptor, x, y, z, a, 0.0, DefaultWindowFunc);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AddSphericalWaveSqr(SphericalWaveDescriptor swd, double x, double y, double z, double a, double InitPhase)
        {
            Module1.ux(this._wavefield, swd.descriptor, x, y, z, a, InitPhase, DefaultWindowFunc);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AddSphericalWaveSqr(SphericalWaveDescriptor swd, double x, double y, double z, double a, double InitPhase, WindowFunc w)
        {
            // w is cast straight to the native WindowFunc, so the numeric values of the two enums
            // must match.
            Module1.ux(this._wavefield, swd.descriptor, x, y, z, a, InitPhase, ((WaveFieldLib.WindowFunc) w));
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetPlaneWave(double CosA, double CosB, Phase phs)
        {
            // *(phs._phase) passes the pointed-to Phase by value, so a null _phase faults here
            // before the native call.
            Module1.uu(this._wavefield, CosA, CosB, *(phs._phase));
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField MultiplyPlaneWave(double CosA, double CosB, Phase phs)
        {
            Module1.ut(this._wavefield, CosA, CosB, *(phs._phase));
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetGaussian(double r)
        {
            // n defaults to 2.0 and a to 1.0.
            Module1.us(this._wavefield, r, 2.0, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetGaussian(double r, double n)
        {
            Module1.us(this._wavefield, r, n, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetGaussian(double r, double n, double a)
        {
            Module1.us(this._wavefield, r, n, a);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetSeparableGaussian(double x, double y)
        {
            // nx and ny both default to 2.0 and a to 1.0; the three-argument form sets nx only.
            Module1.ur(this._wavefield, x, y, 2.0, 2.0, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetSeparableGaussian(double x, double y, double nx)
        {
            Module1.ur(this._wavefield, x, y, nx, 2.0, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetSeparableGaussian(double x, double y, double nx, double ny)
        {
            Module1.ur(this._wavefield, x, y, nx, ny, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetSeparableGaussian(double x, double y, double nx, double ny, double a)
        {
            Module1.ur(this._wavefield, x, y, nx, ny, a);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetEllipticGaussian(double ra, double rb)
        {
            // nn defaults to 2.0 and a to 1.0.
            Module1.uq(this._wavefield, ra, rb, 2.0, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetEllipticGaussian(double ra, double rb, double nn)
        {
            Module1.uq(this._wavefield, ra, rb, nn, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetEllipticGaussian(double ra, double rb, double nn, double a)
        {
            Module1.uq(this._wavefield, ra, rb, nn, a);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetRect(double wx, double wy)
        {
            // a defaults to 1.0.
            Module1.up(this._wavefield, wx, wy, 1.0);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetRect(double wx, double wy, double a)
        {
            Module1.up(this._wavefield, wx, wy, a);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetRamdomPhase()
        {
            // Passes m = 1 to ve, the same call that SetRandomPhase(int) makes.
            Module1.ve(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField SetRamdomPhase(int m)
        {
            Module1.ve(this._wavefield, m);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ModRamdomPhase()
        {
            // Passes m = 1 to vf, matching ModRandomPhase(1).
            Module1.vf(this._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ModRamdomPhase(int m)
        {
            Module1.vf(this._wavefield, m);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Fft(int s)
        {
            // s is forwarded unchanged; RawFft uses un instead.
            Module1.uo(this._wavefield, s);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField RawFft(int s)
        {
            Module1.un(this._wavefield, s);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField FakeFft()
        {
            Module1.um(this._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ScaledFft(double scx, double scy)
        {
            // Both scale factors go to Module1.ScaledFft unchanged.
            Module1.ScaledFft(this._wavefield, scx, scy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AsmProp(double d)
        {
            // AsmProp, ExactAsmProp and AsmPropFs each forward the distance d unchanged to their
            // own call.
            Module1.uk(this._wavefield, d);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ExactAsmProp(double d)
        {
            Module1.uj(this._wavefield, d);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField AsmPropFs(double d)
        {
            Module1.ui(this._wavefield, d);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmProp(WaveField source)
        {
            // precision defaults to 1; source is read and this receives the result.
            Module1.uh(this._wavefield, source._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmProp(WaveField source, int precision)
        {
            Module1.uh(this._wavefield, source._wavefield, precision);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmPropAdd(WaveField source)
        {
            // The Add variant uses ug, with the same default precision of 1.
            Module1.ug(this._wavefield, source._wavefield, 1);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmPropAdd(WaveField source, int precision)
        {
            Module1.ug(this._wavefield, source._wavefield, precision);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmPropEx(WaveField source)
        {
            // The Ex variants take no precision argument.
            Module1.uf(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedAsmPropAddEx(WaveField source)
        {
            Module1.ue(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField FresnelProp(double d)
        {
            Module1.ud(this._wavefield, d);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField FourierProp(double f)
        {
            // f is forwarded unchanged; BackFourierProp uses ub instead.
            Module1.uc(this._wavefield, f);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField BackFourierProp(double f)
        {
            Module1.ub(this._wavefield, f);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelProp(Vector destOrigin, double destPx, double destPy, ShiftedFresnelPropDescriptor sfpd)
        {
            // The ShiftedFresnelProp overloads differ in what describes the destination: an origin
            // vector with pitches destPx and destPy, or a source field. Each comes with or without
            // a descriptor.
            Module1.ua(this._wavefield, destOrigin._vector, destPx, destPy, sfpd._sfpd);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelProp(Vector destOrigin, double destPx, double destPy)
        {
            Module1.ua(this._wavefield, destOrigin._vector, destPx, destPy);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelProp(WaveField source, ShiftedFresnelPropDescriptor sfpd)
        {
            // The source-field form; source must be undisposed.
            Module1.ua(this._wavefield, source._wavefield, sfpd._sfpd);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelProp(WaveField source)
        {
            Module1.ua(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelPropEx(WaveField source)
        {
            Module1.tw(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelPropAdd(WaveField source, ShiftedFresnelPropDescriptor sfpd)
        {
            // The Add variants go through tv and tu instead of ua and tw.
            Module1.tv(this._wavefield, source._wavefield, sfpd._sfpd);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField ShiftedFresnelPropAddEx(WaveField source)
        {
            Module1.tu(this._wavefield, source._wavefield);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe double GetSquareSum()
        {
            // The statistics copy out the native double before KeepAlive and return it.
            double result = Module1.tt(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetSquareSumWhole()
        {
            // The Whole variants use native calls separate from their plain counterparts.
            double result = Module1.ts(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetSquareAverage()
        {
            double result = Module1.tr(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAbsoluteSum()
        {
            double result = Module1.tq(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitudeSum()
        {
            double result = Module1.tp(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAbsoluteAverage()
        {
            double result = Module1.GetAbsoluteAverage(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitudeAverage()
        {
            double result = Module1.tn(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAbsoluteMax()
        {
            double result = Module1.tm(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitudeMax()
        {
            double result = Module1.tl(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitudeMaxWhole()
        {
            double result = Module1.tk(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetAmplitudeVariance()
        {
            double result = Module1.tj(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetSnr(WaveField signal, ComplexDouble scaleFactor)
        {
            // this is passed first and signal second, with the scale factor's pointer as the third
            // argument.
            double result = Module1.tg(this._wavefield, signal._wavefield, scaleFactor._complexdouble);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetEnergyRatioInWindow()
        {
            double result = Module1.tf(this._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe double GetOverlapFactor(WaveField signal)
        {
            // signal must be a live field, because its pointer is passed unchecked.
            double result = Module1.te(this._wavefield, signal._wavefield);
            GC.KeepAlive(this);
            return result;
        }

        public unsafe WaveField CreateRealHistogram()
        {
            // The default histogram size is 512.
            Module1.td(this._wavefield, 512);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField CreateRealHistogram(int size)
        {
            // size is forwarded unchanged, with no check for zero or negative values.
            Module1.td(this._wavefield, size);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField DrawLine(int x1, int y1, int x2, int y2, Complex val)
        {
            // The integer coordinates go straight through, and val._complex is read without a
            // check.
            Module1.tc(this._wavefield, x1, y1, x2, y2, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField Paint(int x, int y, Complex val)
        {
            Module1.ta(this._wavefield, x, y, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField PaintPolygonShape(PointArray polygon, Complex val)
        {
            // The polygon's _pointarray pointer is passed unchecked.
            Module1.sz(this._wavefield, polygon._pointarray, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField PaintTriangle(PointArray p, Complex val)
        {
            Module1.sy(this._wavefield, p._pointarray, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField PaintTriangle(int x1, int y1, int x2, int y2, int x3, int y3, Complex val)
        {
            // The six-int overload reaches another overload of sy than the PointArray form above.
            Module1.sy(this._wavefield, x1, y1, x2, y2, x3, y3, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField MultiplyPolygonShape(PointArray polygon, Complex val)
        {
            // The Multiply shape variants mirror the Paint ones but use separate calls.
            Module1.sx(this._wavefield, polygon._pointarray, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField MultiplyTriangle(PointArray p, Complex val)
        {
            Module1.sw(this._wavefield, p._pointarray, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        public unsafe WaveField MultiplyTriangleAperture(PointArray p, Complex val)
        {
            Module1.sv(this._wavefield, p._pointarray, val._complex);
            GC.KeepAlive(this);
            return this;
        }

        /// <summary>
        /// The field is internal so other wrappers can pass it to native calls, as this file does
        /// with source._wavefield; it is null after disposal.
        /// </summary>
        internal unsafe WaveFieldLib.WaveField* _wavefield;

        /// <summary>
        /// The interpolation used by the Resampling, Rotate and RotateFs overloads that omit one.
        /// </summary>
        private const WaveFieldLib.Interpol DefaultInterpol = (WaveFieldLib.Interpol) 5;

        /// <summary>
        /// The window function used by the AddSphericalWaveSqr overloads that omit w.
        /// </summary>
        private const WaveFieldLib.WindowFunc DefaultWindowFunc = (WaveFieldLib.WindowFunc) 1;
    }
}
