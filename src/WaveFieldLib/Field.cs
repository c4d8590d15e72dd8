using System;
using System.Runtime.InteropServices;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// WaveField: creation, memory, samples, constant values, copies and arithmetic.

internal partial class Module1
{
    /// <summary>What Real and Imag point to when the sample is not stored as asked.</summary>
    static readonly unsafe float* scratch = (float*)@new(8);

    internal static unsafe float* Samples(WaveField* w) => (float*)w->data;

    /// <summary>Sample k as a complex value, whatever the form.</summary>
    internal static unsafe NComplex Sample(WaveField* w, long k)
    {
        float* s = Samples(w) + 2 * k;
        return P(w)->form == Form.Polar ? NComplex.FromPolarCoordinates(s[0], s[1]) : new NComplex(s[0], s[1]);
    }

    /// <summary>Stores sample k in the field's form.</summary>
    internal static unsafe void SetSample(WaveField* w, long k, NComplex v)
    {
        if (P(w)->form == Form.Polar)
        {
            v = new NComplex(v.Magnitude, v.Phase);
        }
        Store(w->data + k, v);
    }

    internal static unsafe WaveField* ConstructWaveField(WaveField* w)
    {
        FieldParamLayout* p = P(w);
        p->plane.normal.z = 1;
        (p->px, p->py, p->wavelength, p->partOfField) = (defaultPx, defaultPy, defaultWavelength, 1);
        Resize((FieldParam*)w, defaultNx, defaultNy);
        return w;
    }

    internal static unsafe void za(WaveField* w)
    {
        NativeFreeRaw(w->data);
        w->data = null;
        w->capacity = 0;
        if (w->sfd != null)
        {
            rv(w->sfd);
            NativeFreeRaw(w->sfd);
            w->sfd = null;
        }
    }

    /// <summary>Zeroed samples for nx * ny; with reuse on, a large enough block is kept.</summary>
    internal static unsafe void Reallocate(WaveField* w)
    {
        long n = jk((FieldParam*)w);
        if (w->reuse != 0 && w->capacity >= n)
        {
            NativeMemory.Clear(w->data, (nuint)(n * 8));
            return;
        }
        NativeFreeRaw(w->data);
        w->data = (WaveFieldLib.Complex*)@new((ulong)n * 8);
        w->capacity = n;
    }

    /// <summary>
    /// The field takes block (nx * ny complex samples) as its samples. Where the size stays, block
    /// is copied into the field's own block and the window stays; else the window becomes the
    /// whole field and, with reuse on, a large enough old block is kept and block copied into it.
    /// </summary>
    internal static unsafe void SetData(WaveField* w, WaveFieldLib.Complex* block, int nx, int ny)
    {
        long n = (long)nx * ny;
        bool same = P(w)->nx == nx && P(w)->ny == ny;
        if (!same)
        {
            P(w)->nx = nx;
            P(w)->ny = ny;
            hr((FieldParam*)w);
        }
        if (same || w->reuse != 0 && w->capacity >= n)
        {
            Buffer.MemoryCopy(block, w->data, n * 8, n * 8);
            NativeFreeRaw(block);
            return;
        }
        NativeFreeRaw(w->data);
        w->data = block;
        w->capacity = n;
    }

    internal static unsafe void yz(WaveField* w, int m) => w->reuse = m != 0 ? 1 : 0;

    /// <summary>Init: every sample d (zero for null), real space, complex form, whole window.</summary>
    internal static unsafe void yy(WaveField* w, WaveFieldLib.Complex* d)
    {
        NComplex v = d == null ? NComplex.Zero : Load(d);
        long n = jk((FieldParam*)w);
        for (long k = 0; k < n; k++)
        {
            Store(w->data + k, v);
        }
        P(w)->space = Space.Real;
        P(w)->form = Form.Complex;
        hr((FieldParam*)w);
    }

    internal static unsafe void yx(WaveField* w)
    {
        Resize((FieldParam*)w, defaultNx, defaultNy);
        yy(w, null);
    }

    internal static unsafe WaveFieldLib.Complex* yw(WaveField* w) => w->data;

    internal static unsafe void yv(WaveField* w) => NativeMemory.Clear(w->data, (nuint)(jk((FieldParam*)w) * 8));

    /// <summary>CopyParam: the sampling of source (counts, pitches, wavelength).</summary>
    internal static unsafe void yu(FieldParam* p, FieldParam* source)
    {
        Resize(p, P(source)->nx, P(source)->ny);
        (P(p)->px, P(p)->py, P(p)->wavelength) = (P(source)->px, P(source)->py, P(source)->wavelength);
    }

    /// <summary>CopyParamAll: every parameter of source, the plane, window, space and form too.</summary>
    internal static unsafe void yt(FieldParam* p, FieldParam* source)
    {
        Resize(p, P(source)->nx, P(source)->ny);
        int part = P(p)->partOfField;
        *P(p) = *P(source);
        P(p)->partOfField = part;
    }

    internal static unsafe bool SameSize(WaveField* a, WaveField* b) =>
        Check(P(a)->nx == P(b)->nx && P(a)->ny == P(b)->ny, ErrorCode.SizeMismatch);

    /// <summary>CopyData: the samples of source, in its form.</summary>
    internal static unsafe void ys(WaveField* w, WaveField* source)
    {
        if (SameSize(w, source))
        {
            long bytes = jk((FieldParam*)w) * 8;
            Buffer.MemoryCopy(source->data, w->data, bytes, bytes);
            P(w)->form = P(source)->form;
        }
    }

    /// <summary>Index of sample (i, j), or -1 after raising an error when it is outside.</summary>
    static unsafe long Index(WaveField* w, int i, int j) =>
        Check(i >= 0 && i < P(w)->nx && j >= 0 && j < P(w)->ny, ErrorCode.IndexOutOfRange) ? (long)j * P(w)->nx + i : -1;

    static unsafe float* Part(WaveField* w, int i, int j, int part)
    {
        long k = Index(w, i, j);
        if (k < 0)
        {
            *scratch = 0;
            return scratch;
        }
        if (P(w)->form == Form.Polar)
        {
            NComplex v = Sample(w, k);
            *scratch = (float)(part == 0 ? v.Real : v.Imaginary);
            return scratch;
        }
        return Samples(w) + 2 * k + part;
    }

    internal static unsafe float* yk(WaveField* w, int i, int j) => Part(w, i, j, 0);

    internal static unsafe float* yj(WaveField* w, int i, int j) => Part(w, i, j, 1);

    static unsafe NComplex SampleAt(WaveField* w, int i, int j)
    {
        long k = Index(w, i, j);
        return k < 0 ? NComplex.Zero : Sample(w, k);
    }

    internal static unsafe double yi(WaveField* w, int i, int j) => SampleAt(w, i, j).Real;

    internal static unsafe double yh(WaveField* w, int i, int j) => SampleAt(w, i, j).Imaginary;

    internal static unsafe double yg(WaveField* w, int i, int j) => SampleAt(w, i, j).Magnitude;

    internal static unsafe double ye(WaveField* w, int i, int j) => Math.Pow(SampleAt(w, i, j).Magnitude, 2);

    static unsafe void Modify(WaveField* w, int i, int j, Func<NComplex, NComplex> f)
    {
        long k = Index(w, i, j);
        if (k >= 0)
        {
            SetSample(w, k, f(Sample(w, k)));
        }
    }

    internal static unsafe void ya(WaveField* w, int i, int j, double v) => Modify(w, i, j, s => new NComplex(v, s.Imaginary));

    internal static unsafe void xz(WaveField* w, int i, int j, double v) => Modify(w, i, j, s => new NComplex(s.Real, v));

    internal static unsafe void xy(WaveField* w, int i, int j, double v) => Modify(w, i, j, s => NComplex.FromPolarCoordinates(v, s.Phase));

    internal static unsafe void xx(WaveField* w, int i, int j, double v) => Modify(w, i, j, s => NComplex.FromPolarCoordinates(s.Magnitude, v));

    internal static unsafe void xw(WaveField* w, int i, int j, double v) => Modify(w, i, j, s => NComplex.FromPolarCoordinates(Math.Sqrt(v), s.Phase));

    /// <summary>
    /// ConvToComplexForm, the routine that brings a field to complex form before any operation
    /// other than element access and statistics.
    /// </summary>
    internal static unsafe void vt(WaveField* w)
    {
        if (P(w)->form == Form.Polar)
        {
            long n = jk((FieldParam*)w);
            for (long k = 0; k < n; k++)
            {
                Store(w->data + k, Sample(w, k));
            }
            P(w)->form = Form.Complex;
        }
    }

    /// <summary>Applies f to every sample, or to those in the window, in complex form.</summary>
    internal static unsafe void Apply(WaveField* w, bool inWindow, Func<NComplex, NComplex> f)
    {
        vt(w);
        FieldParamLayout* p = P(w);
        WFL_RECT r = inWindow ? p->window : new WFL_RECT { left = 0, right = p->nx - 1, bottom = 0, top = p->ny - 1 };
        for (int j = r.bottom; j <= r.top; j++)
        {
            for (int i = r.left; i <= r.right; i++)
            {
                WaveFieldLib.Complex* c = w->data + (long)j * p->nx + i;
                Store(c, f(Load(c)));
            }
        }
    }

    internal static unsafe void xv(WaveField* w, WaveFieldLib.Complex* v) => Apply(w, false, s => Load(v));

    internal static unsafe void xu(WaveField* w, double v) => Apply(w, false, s => new NComplex(v, s.Imaginary));

    internal static unsafe void xt(WaveField* w, double v) => Apply(w, false, s => new NComplex(s.Real, v));

    internal static unsafe void xs(WaveField* w, double v) => Apply(w, false, s => NComplex.FromPolarCoordinates(v, s.Phase));

    internal static unsafe void xr(WaveField* w, double v) => Apply(w, false, s => NComplex.FromPolarCoordinates(s.Magnitude, v));

    internal static unsafe void xq(WaveField* w, WaveFieldLib.Complex* v) => Apply(w, true, s => Load(v));

    internal static unsafe void SetConstWinReal(WaveField* w, double v) => Apply(w, true, s => new NComplex(v, s.Imaginary));

    internal static unsafe void xp(WaveField* w, double v) => Apply(w, true, s => new NComplex(s.Real, v));

    internal static unsafe void xo(WaveField* w, double v) => Apply(w, true, s => NComplex.FromPolarCoordinates(v, s.Phase));

    internal static unsafe void xn(WaveField* w, double v) => Apply(w, true, s => NComplex.FromPolarCoordinates(s.Magnitude, v));

    /// <summary>TransferWindow: the samples inside the window of source, to the same places here.</summary>
    internal static unsafe void xm(WaveField* w, WaveField* source)
    {
        if (!SameSize(w, source))
        {
            return;
        }
        vt(w);
        vt(source);
        WFL_RECT r = P(source)->window;
        for (int j = r.bottom; j <= r.top; j++)
        {
            long k = (long)j * P(w)->nx + r.left;
            Buffer.MemoryCopy(source->data + k, w->data + k, (r.right - r.left + 1) * 8L, (r.right - r.left + 1) * 8L);
        }
    }

    /// <summary>Combines this field with f sample by sample; the sizes must match.</summary>
    static unsafe void Combine(WaveField* w, WaveField* f, Func<NComplex, NComplex, NComplex> op)
    {
        if (!SameSize(w, f))
        {
            return;
        }
        vt(w);
        vt(f);
        long n = jk((FieldParam*)w);
        for (long k = 0; k < n; k++)
        {
            Store(w->data + k, op(Load(w->data + k), Load(f->data + k)));
        }
    }

    internal static unsafe void oy(WaveField* w, WaveFieldLib.ComplexDouble* c) => Apply(w, false, s => s + Load(c));

    internal static unsafe void oy(WaveField* w, WaveField* f) => Combine(w, f, (a, b) => a + b);

    internal static unsafe void oz(WaveField* w, WaveFieldLib.ComplexDouble* c) => Apply(w, false, s => s - Load(c));

    internal static unsafe void oz(WaveField* w, WaveField* f) => Combine(w, f, (a, b) => a - b);

    internal static unsafe void mj(WaveField* w, double c) => Apply(w, false, s => s * c);

    internal static unsafe void mj(WaveField* w, WaveFieldLib.ComplexDouble* c) => Apply(w, false, s => s * Load(c));

    internal static unsafe void mj(WaveField* w, WaveField* f) => Combine(w, f, (a, b) => a * b);

    internal static unsafe void ox(WaveField* w, double c) => Apply(w, false, s => s / c);

    internal static unsafe void ox(WaveField* w, WaveFieldLib.ComplexDouble* c) => Apply(w, false, s => s / Load(c));

    internal static unsafe void ox(WaveField* w, WaveField* f) => Combine(w, f, (a, b) => a / b);

    /// <summary>
    /// Combines this field with f where they overlap, the samples placed by their coordinates;
    /// the pitches must match.
    /// </summary>
    static unsafe void Overlap(WaveField* w, WaveField* f, Func<NComplex, NComplex, NComplex> op)
    {
        FieldParamLayout* p = P(w), q = P(f);
        if (!Check(Math.Abs(p->px - q->px) <= positionTolerance && Math.Abs(p->py - q->py) <= positionTolerance, ErrorCode.PitchMismatch))
        {
            return;
        }
        vt(w);
        vt(f);
        for (int j = 0; j < p->ny; j++)
        {
            int jf = ih((FieldParam*)f, il((FieldParam*)w, j));
            for (int i = 0; jf >= 0 && jf < q->ny && i < p->nx; i++)
            {
                int i_f = ik((FieldParam*)f, io((FieldParam*)w, i));
                if (i_f >= 0 && i_f < q->nx)
                {
                    WaveFieldLib.Complex* c = w->data + (long)j * p->nx + i;
                    Store(c, op(Load(c), Load(f->data + (long)jf * q->nx + i_f)));
                }
            }
        }
    }

    internal static unsafe void yp(WaveField* w, WaveField* f) => Overlap(w, f, (a, b) => a + b);

    internal static unsafe void yo(WaveField* w, WaveField* f) => Overlap(w, f, (a, b) => a * b);
}
