/*
 * Holds the default sampling for new fields and reads and sets a field's sample counts, pitches,
 * wavelength, coordinates, space, form and window. P reinterprets both FieldParam and WaveField
 * pointers as FieldParamLayout, so a WaveField begins with its parameters, and partOfField tells
 * Resize whether samples follow that must be reallocated. Setters check their argument with Check
 * and leave the value unchanged when it is rejected. Sample nx/2 sits at the plane origin in real
 * space and at zero frequency in Fourier space. The window is kept ordered and inside the field,
 * and a resize resets it to the whole field.
 */
using System;
using WaveFieldLib;

// Sampling parameters: defaults, size, pitches, wavelength, coordinates, space, form, window.

internal partial class Module1
{
    /// <summary>
    /// The sampling given to each new field; all five change only together, through nq.
    /// </summary>
    static int defaultNx = 256, defaultNy = 256;
    static double defaultPx = 1e-6, defaultPy = 1e-6, defaultWavelength = 633e-9;

    internal static unsafe FieldParamLayout* P(FieldParam* p) => (FieldParamLayout*)p;

    internal static unsafe FieldParamLayout* P(WaveField* w) => (FieldParamLayout*)w;

    internal static unsafe double lx(FieldParam* p) => P(p)->wavelength;

    internal static unsafe void ly(FieldParam* p, double v)
    {
        if (Check(v > 0, ErrorCode.InvalidWavelength))
        {
            P(p)->wavelength = v;
        }
    }

    /// <summary>
    /// Wavenumber 2π/λ: the default 633e-9 m gives about 9.93e6 rad/m.
    /// </summary>
    internal static unsafe double lz(FieldParam* p) => 2 * Math.PI / P(p)->wavelength;

    internal static unsafe void ma(FieldParam* p, double v)
    {
        if (Check(v > 0, ErrorCode.InvalidWavelength))
        {
            P(p)->wavelength = 2 * Math.PI / v;
        }
    }

    /// <summary>
    /// These pointers let a caller write a count directly, without Resize, so the samples and the
    /// window are not updated.
    /// </summary>
    internal static unsafe int* md(FieldParam* p) => &P(p)->nx;

    internal static unsafe int* me(FieldParam* p) => &P(p)->ny;

    internal static unsafe double* mh(FieldParam* p) => &P(p)->px;

    internal static unsafe double* mi(FieldParam* p) => &P(p)->py;

    internal static unsafe void mb(FieldParam* p, int v)
    {
        if (Check(v > 0, ErrorCode.InvalidSize))
        {
            // Goes through Resize, so a field's samples are reallocated and zeroed and its window
            // becomes the whole field.
            Resize(p, v, P(p)->ny);
        }
    }

    internal static unsafe void mc(FieldParam* p, int v)
    {
        if (Check(v > 0, ErrorCode.InvalidSize))
        {
            Resize(p, P(p)->nx, v);
        }
    }

    internal static unsafe void mf(FieldParam* p, double v)
    {
        if (Check(v > 0, ErrorCode.InvalidPitch))
        {
            P(p)->px = v;
        }
    }

    internal static unsafe void mg(FieldParam* p, double v)
    {
        if (Check(v > 0, ErrorCode.InvalidPitch))
        {
            P(p)->py = v;
        }
    }

    /// <summary>
    /// New sample counts and the whole window; the samples of a field are reallocated, zeroed.
    /// </summary>
    internal static unsafe void Resize(FieldParam* p, int nx, int ny)
    {
        // The counts are set first, since hr and Reallocate (through jk) both read them.
        P(p)->nx = nx;
        P(p)->ny = ny;
        hr(p);
        // Zero for a standalone copy made by jl, which owns no samples to reallocate.
        if (P(p)->partOfField != 0)
        {
            Reallocate((WaveField*)p);
        }
    }

    /// <summary>Copy constructor: the copy stands alone, without samples.</summary>
    internal static unsafe FieldParam* jl(FieldParam* p, FieldParam* source)
    {
        *P(p) = *P(source);
        // The copy has no samples, so later resizes only change its numbers.
        P(p)->partOfField = 0;
        return p;
    }

    internal static void nq(int nx, int ny, double px, double py, double wavelength)
    {
        // The checks run in order and stop at the first failure, which raises its own error; in
        // that case none of the defaults change.
        if (Check(nx > 0 && ny > 0, ErrorCode.InvalidSize) && Check(px > 0 && py > 0, ErrorCode.InvalidPitch)
            && Check(wavelength > 0, ErrorCode.InvalidWavelength))
        {
            (defaultNx, defaultNy, defaultPx, defaultPy, defaultWavelength) = (nx, ny, px, py, wavelength);
        }
    }

    /// <summary>
    /// The shorter overloads fill in the missing values from the current defaults: nq(512) sets 512
    /// x 512 and keeps the pitches and wavelength.
    /// </summary>
    internal static void nq(int nx, int ny, double px, double py) => nq(nx, ny, px, py, defaultWavelength);

    internal static void nq(int nx, int ny, double pxy) => nq(nx, ny, pxy, pxy);

    internal static void nq(int nx, int ny) => nq(nx, ny, defaultPx, defaultPy);

    internal static void nq(int nxy) => nq(nxy, nxy);

    /// <summary>
    /// The single-value setters also go through nq, so each value is checked the same way.
    /// </summary>
    internal static void nr(double v) => nq(defaultNx, defaultNy, defaultPx, defaultPy, v);

    internal static double ns() => defaultWavelength;

    internal static void nt(int v) => nq(v, defaultNy);

    internal static int nu() => defaultNx;

    internal static void nv(int v) => nq(defaultNx, v);

    internal static int nw() => defaultNy;

    internal static void nz(double v) => nq(defaultNx, defaultNy, v, defaultPy);

    internal static double oa() => defaultPx;

    internal static double ob() => defaultPy;

    internal static void SetDefaultPy(double v) => nq(defaultNx, defaultNy, defaultPx, v);

    /// <summary>
    /// The long product avoids int overflow: 65536 x 65536 is 2^32.
    /// </summary>
    internal static unsafe long jk(FieldParam* p) => (long)P(p)->nx * P(p)->ny;

    /// <summary>x of sample i; in Fourier space a frequency, without the origin.</summary>
    internal static unsafe double io(FieldParam* p, int i) =>
        (P(p)->space == Space.Real ? P(p)->plane.origin.x : 0) + (i - P(p)->nx / 2) * P(p)->px;

    /// <summary>
    /// With ny 256, a py of 1e-6 and origin y 0, sample 128 is at y 0 and sample 0 at -128e-6.
    /// </summary>
    internal static unsafe double il(FieldParam* p, int j) =>
        (P(p)->space == Space.Real ? P(p)->plane.origin.y : 0) + (j - P(p)->ny / 2) * P(p)->py;

    /// <summary>The index of the sample nearest to x.</summary>
    internal static unsafe int ik(FieldParam* p, double x) =>
        (int)Math.Round((x - io(p, P(p)->nx / 2)) / P(p)->px) + P(p)->nx / 2;

    /// <summary>
    /// Rounds to the nearest sample, so y 2.6e-6 with the sampling above gives 128 + 3 = 131; the
    /// result can fall outside 0..ny-1, and callers such as Overlap test the range.
    /// </summary>
    internal static unsafe int ih(FieldParam* p, double y) =>
        (int)Math.Round((y - il(p, P(p)->ny / 2)) / P(p)->py) + P(p)->ny / 2;

    /// <summary>
    /// With an even count the range is lopsided: nx 256 and px 1e-6 run from -128e-6 to 127e-6.
    /// </summary>
    internal static unsafe double ig(FieldParam* p) => io(p, P(p)->nx - 1);

    internal static unsafe double ie(FieldParam* p) => io(p, 0);

    internal static unsafe double id(FieldParam* p) => il(p, P(p)->ny - 1);

    internal static unsafe double ic(FieldParam* p) => il(p, 0);

    /// <summary>
    /// The full extent nx * px, which is one pitch more than the distance from the first sample to
    /// the last.
    /// </summary>
    internal static unsafe double ib(FieldParam* p) => P(p)->nx * P(p)->px;

    internal static unsafe double ia(FieldParam* p) => P(p)->ny * P(p)->py;

    internal static unsafe bool hz(FieldParam* p) => P(p)->space == Space.Real;

    internal static unsafe bool hy(FieldParam* p) => hz(p);

    internal static unsafe bool hx(FieldParam* p) => P(p)->space == Space.Fourier;

    internal static unsafe bool hw(FieldParam* p) => hx(p);

    internal static unsafe bool hv(FieldParam* p) => P(p)->form == Form.Complex;

    internal static unsafe bool hu(FieldParam* p) => P(p)->form == Form.Polar;

    internal static unsafe void hs(FieldParam* p, WFL_RECT* r) => hs(p, r->left, r->right, r->bottom, r->top);

    /// <summary>The window from coordinates, to the nearest samples.</summary>
    internal static unsafe void hs(FieldParam* p, double left, double right, double bottom, double top) =>
        hs(p, ik(p, left), ik(p, right), ih(p, bottom), ih(p, top));

    /// <summary>The window from sample indices, ordered and kept inside the field.</summary>
    internal static unsafe void hs(FieldParam* p, int left, int right, int bottom, int top)
    {
        WFL_RECT* w = &P(p)->window;
        w->left = Math.Max(0, Math.Min(left, right));
        w->right = Math.Min(P(p)->nx - 1, Math.Max(left, right));
        w->bottom = Math.Max(0, Math.Min(bottom, top));
        // Ends are swapped into order and clamped: left 300 and right -5 with nx 256 give 0..255.
        w->top = Math.Min(P(p)->ny - 1, Math.Max(bottom, top));
    }

    internal static unsafe void hr(FieldParam* p) => hs(p, 0, P(p)->nx - 1, 0, P(p)->ny - 1);

    /// <summary>
    /// Intersects this window with that of signal, without reordering; disjoint windows leave left
    /// above right, so loops over the window then visit no sample.
    /// </summary>
    internal static unsafe void hq(FieldParam* p, FieldParam* signal)
    {
        WFL_RECT* a = &P(p)->window, b = &P(signal)->window;
        a->left = Math.Max(a->left, b->left);
        a->right = Math.Min(a->right, b->right);
        a->bottom = Math.Max(a->bottom, b->bottom);
        a->top = Math.Min(a->top, b->top);
    }
}
