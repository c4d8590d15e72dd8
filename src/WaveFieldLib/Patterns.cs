/*
 * Sets, modulates and draws on the samples of a wave field. Fill is the shared loop: it hands each
 * sample's physical position, centred on the middle sample, and its old value to a function. The
 * amplitude profiles, plane waves and quadratic phases are built on Fill. Random phases work per
 * block of samples, and point sources add spherical waves limited by a spatial-frequency window.
 * Lines, flood fills and polygons address samples by index, and Shape tests each sample centre
 * against a polygon.
 */
using System;
using System.Collections.Generic;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Pattern generation, point sources (spherical waves) and drawing.

internal partial class Module1
{
    /// <summary>
    /// Each sample becomes f(x, y, old value), x and y relative to the origin, in complex form.
    /// </summary>
    static unsafe void Fill(WaveField* w, Func<double, double, NComplex, NComplex> f)
    {
        vt(w);
        FieldParamLayout* p = P(w);
        for (int j = 0; j < p->ny; j++)
        {
            // Integer division puts sample ny/2 at zero, e.g. ny = 4 gives rows at -2, -1, 0, 1
            // times the pitch.
            double y = (j - p->ny / 2) * p->py;
            for (int i = 0; i < p->nx; i++)
            {
                // The long cast keeps the row offset from overflowing int on large fields.
                WaveFieldLib.Complex* c = w->data + (long)j * p->nx + i;
                Store(c, f((i - p->nx / 2) * p->px, y, Load(c)));
            }
        }
    }

    /// <summary>
    /// Radial profile a * exp(-(rho/r)^n), ignoring the old value: at rho = r it is a/e, n = 2 is a
    /// Gaussian, and larger n flattens the top.
    /// </summary>
    internal static unsafe void us(WaveField* w, double r, double n, double a) =>
        Fill(w, (x, y, s) => a * Math.Exp(-Math.Pow(Math.Sqrt(x * x + y * y) / r, n)));

    /// <summary>
    /// Separable version with its own radius and exponent on each axis.
    /// </summary>
    internal static unsafe void ur(WaveField* w, double rx, double ry, double nx, double ny, double a) =>
        Fill(w, (x, y, s) => a * Math.Exp(-Math.Pow(Math.Abs(x / rx), nx) - Math.Pow(Math.Abs(y / ry), ny)));

    /// <summary>
    /// Elliptical version: the squared normalised radius is raised to n/2, so n plays the same role
    /// as in us.
    /// </summary>
    internal static unsafe void uq(WaveField* w, double ra, double rb, double n, double a) =>
        Fill(w, (x, y, s) => a * Math.Exp(-Math.Pow((x / ra) * (x / ra) + (y / rb) * (y / rb), n / 2)));

    /// <summary>
    /// Rectangle of full widths wx by wy with value a, its edges included; everything else becomes
    /// zero.
    /// </summary>
    internal static unsafe void up(WaveField* w, double wx, double wy, double a) =>
        Fill(w, (x, y, s) => Math.Abs(x) <= wx / 2 && Math.Abs(y) <= wy / 2 ? a : 0);

    static unsafe Func<double, double, NComplex> PlaneWave(WaveField* w, double cosA, double cosB, double phase)
    {
        // Unit-magnitude wave with phase k (x cosA + y cosB) + phase, where k = 2 pi / wavelength
        // of the field.
        double k = 2 * Math.PI / P(w)->wavelength;
        return (x, y) => NComplex.FromPolarCoordinates(1, k * (x * cosA + y * cosB) + phase);
    }

    internal static unsafe void uu(WaveField* w, double cosA, double cosB, WaveFieldLib.Phase phs)
    {
        // Replaces the field with the plane wave.
        var wave = PlaneWave(w, cosA, cosB, phs.value);
        Fill(w, (x, y, s) => wave(x, y));
    }

    internal static unsafe void ut(WaveField* w, double cosA, double cosB, WaveFieldLib.Phase phs)
    {
        // Multiplies the existing field by the plane wave, tilting it.
        var wave = PlaneWave(w, cosA, cosB, phs.value);
        Fill(w, (x, y, s) => s * wave(x, y));
    }

    static unsafe Func<double, double, NComplex> QuadraticPhase(WaveField* w, double f)
    {
        // Thin-lens phase -pi rho^2 / (wavelength f), e.g. at rho^2 = wavelength * f the phase is
        // -pi.
        double c = -Math.PI / (P(w)->wavelength * f);
        return (x, y) => NComplex.FromPolarCoordinates(1, c * (x * x + y * y));
    }

    internal static unsafe void vd(WaveField* w, double f)
    {
        // Replaces the field with the lens phase.
        var phase = QuadraticPhase(w, f);
        Fill(w, (x, y, s) => phase(x, y));
    }

    internal static unsafe void vc(WaveField* w, double f)
    {
        // Multiplies the existing field by the lens phase.
        var phase = QuadraticPhase(w, f);
        Fill(w, (x, y, s) => s * phase(x, y));
    }

    /// <summary>One uniform random phase per m x m block, replacing (set) or added to the phase.</summary>
    static unsafe void RandomPhase(WaveField* w, int m, bool add)
    {
        // A block size below one raises InvalidArgument and leaves the field unchanged.
        if (!Check(m >= 1, ErrorCode.InvalidArgument))
        {
            return;
        }
        vt(w);
        // Ceiling division: nx = 10 and m = 4 give bx = 3 block columns, the last only 2 samples
        // wide.
        int nx = P(w)->nx, ny = P(w)->ny, bx = (nx + m - 1) / m;
        var phases = new double[bx * ((ny + m - 1) / m)];
        for (int b = 0; b < phases.Length; b++)
        {
            // Draws from the shared generator, so reseeding it repeats the pattern.
            phases[b] = 2 * Math.PI * random.NextDouble();
        }
        for (int j = 0; j < ny; j++)
        {
            for (int i = 0; i < nx; i++)
            {
                WaveFieldLib.Complex* c = w->data + (long)j * nx + i;
                NComplex s = Load(c);
                // Block row j/m times the blocks per row, plus block column i/m.
                double phase = phases[j / m * bx + i / m];
                // The magnitude is kept; only the phase is set or shifted.
                Store(c, NComplex.FromPolarCoordinates(s.Magnitude, add ? s.Phase + phase : phase));
            }
        }
    }

    internal static unsafe void ve(WaveField* w, int m) => RandomPhase(w, m, false);

    internal static unsafe void vf(WaveField* w, int m) => RandomPhase(w, m, true);

    internal static unsafe SphericalWaveDescriptor* oh(SphericalWaveDescriptor* d, double wavelength, double px, double py, Vector* reference)
    {
        (d->wavelength, d->px, d->py) = (wavelength, px, py);
        // The reference vector is stored normalised to unit length.
        d->direction = Scale(*reference, 1 / Norm(*reference));
        return d;
    }

    /// <summary>
    /// Every quantity, including the distance between the two directions, is compared against the
    /// one position tolerance.
    /// </summary>
    internal static unsafe bool ml(SphericalWaveDescriptor* a, SphericalWaveDescriptor* b) =>
        Math.Abs(a->wavelength - b->wavelength) <= positionTolerance && Math.Abs(a->px - b->px) <= positionTolerance
        && Math.Abs(a->py - b->py) <= positionTolerance && Norm(Sub(a->direction, b->direction)) <= positionTolerance;

    internal static unsafe void sc(SphericalWaveDescriptor* d) => *d = default;

    /// <summary>
    /// Adds a * exp(i(k r + phase)) / r from the point (x, y, z) where the local spatial frequency,
    /// relative to the carrier, stays within +-1/(2p) on both axes (None: everywhere).
    /// </summary>
    internal static unsafe void ux(WaveField* w, SphericalWaveDescriptor* d, double x, double y, double z, double a, double phase, WindowFunc window)
    {
        vt(w);
        FieldParamLayout* p = P(w);
        // umax and vmax are the Nyquist limits of the descriptor's pitches.
        double k = 2 * Math.PI / d->wavelength, umax = 1 / (2 * d->px), vmax = 1 / (2 * d->py);
        // The carrier frequency is the direction cosine over the wavelength, and dz is the
        // source's distance along z from the field plane.
        double uc = d->direction.x / d->wavelength, vc = d->direction.y / d->wavelength, dz = p->plane.origin.z - z;
        for (int j = 0; j < p->ny; j++)
        {
            double dy = il((FieldParam*)w, j) - y;
            for (int i = 0; i < p->nx; i++)
            {
                double dx = io((FieldParam*)w, i) - x, r = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                // dx/(wavelength r) is the local spatial frequency of the spherical wave at this
                // sample; du and dv measure it from the carrier.
                double du = dx / (d->wavelength * r) - uc, dv = dy / (d->wavelength * r) - vc, weight = 1;
                // With any window but None, samples whose frequency would exceed the pitch limits
                // get nothing.
                if (window != WindowFunc.None && (Math.Abs(du) > umax || Math.Abs(dv) > vmax))
                {
                    continue;
                }
                if (window == WindowFunc.Hanning)
                {
                    // Raised-cosine weight: 1 at the carrier and 0 at the band edge, e.g. du =
                    // umax/2 and dv = 0 give 0.25 * 1 * 2 = 0.5.
                    weight = 0.25 * (1 + Math.Cos(Math.PI * du / umax)) * (1 + Math.Cos(Math.PI * dv / vmax));
                }
                WaveFieldLib.Complex* c = w->data + (long)j * p->nx + i;
                // The wave is added to what is already there, so several point sources can be
                // summed.
                Store(c, Load(c) + NComplex.FromPolarCoordinates(a * weight / r, k * r + phase));
            }
        }
    }

    internal static unsafe PointArray* ConstructPointArray(PointArray* pa, int count)
    {
        pa->count = count;
        // Each point takes 24 bytes, its three doubles, in zeroed memory.
        pa->points = (Vector*)@new((ulong)count * 24);
        return pa;
    }

    internal static unsafe void SetPointArrayElement(PointArray* pa, int i, Vector* p) => pa->points[i] = *p;

    internal static unsafe void DestroyPointArray(PointArray* pa)
    {
        // Resetting the pointer and count leaves an empty array behind.
        NativeFreeRaw(pa->points);
        pa->points = null;
        pa->count = 0;
    }

    /// <summary>Sets the samples of the line between two sample indices (Bresenham).</summary>
    internal static unsafe void tc(WaveField* w, int x1, int y1, int x2, int y2, WaveFieldLib.Complex* v)
    {
        vt(w);
        // Bresenham's integer error term, with dy kept negative so one sum e tracks both axes.
        int dx = Math.Abs(x2 - x1), dy = -Math.Abs(y2 - y1), sx = x1 < x2 ? 1 : -1, sy = y1 < y2 ? 1 : -1, e = dx + dy;
        while (true)
        {
            // Points off the field are skipped while the walk goes on, so lines may run past the
            // edges.
            if (Old(w, x1, y1) >= 0)
            {
                w->data[Old(w, x1, y1)] = *v;
            }
            // The end point is drawn before the loop stops.
            if (x1 == x2 && y1 == y2)
            {
                return;
            }
            int e2 = 2 * e;
            if (e2 >= dy)
            {
                e += dy;
                x1 += sx;
            }
            if (e2 <= dx)
            {
                e += dx;
                y1 += sy;
            }
        }
    }

    /// <summary>4-connected flood fill of the samples equal to the one at (x, y).</summary>
    internal static unsafe void ta(WaveField* w, int x, int y, WaveFieldLib.Complex* v)
    {
        // A seed outside the field returns without raising an error.
        long seed = Index(w, x, y);
        if (seed < 0)
        {
            return;
        }
        vt(w);
        // If the new value equals the old one, filled samples would still match and be pushed
        // again, so nothing is done.
        if (Load(w->data + seed) == Load(v))
        {
            return;
        }
        NComplex old = Load(w->data + seed);
        // An explicit stack avoids deep recursion; neighbours off the field are pushed and
        // rejected when popped, since Old gives -1.
        var stack = new Stack<(int, int)>();
        stack.Push((x, y));
        while (stack.Count > 0)
        {
            (int i, int j) = stack.Pop();
            long k = Old(w, i, j);
            if (k >= 0 && Load(w->data + k) == old)
            {
                w->data[k] = *v;
                stack.Push((i + 1, j));
                stack.Push((i - 1, j));
                stack.Push((i, j + 1));
                stack.Push((i, j - 1));
            }
        }
    }

    /// <summary>Inside or on the edge of the polygon (even-odd rule).</summary>
    static bool Inside(double[] xs, double[] ys, double x, double y)
    {
        bool inside = false;
        // b trails a, so the first edge joins the last vertex to the first and closes the polygon.
        for (int a = 0, b = xs.Length - 1; a < xs.Length; b = a++)
        {
            // A zero cross product with the point inside the edge's bounding box means the point
            // lies on that edge.
            double cross = (xs[b] - xs[a]) * (y - ys[a]) - (ys[b] - ys[a]) * (x - xs[a]);
            if (Math.Abs(cross) < 1e-9 && x >= Math.Min(xs[a], xs[b]) - 1e-9 && x <= Math.Max(xs[a], xs[b]) + 1e-9
                && y >= Math.Min(ys[a], ys[b]) - 1e-9 && y <= Math.Max(ys[a], ys[b]) + 1e-9)
            {
                return true;
            }
            // Even-odd ray cast towards +x: the half-open test counts each vertex once and skips
            // horizontal edges, so the divisor is never zero.
            if ((ys[a] > y) != (ys[b] > y) && x < xs[a] + (xs[b] - xs[a]) * (y - ys[a]) / (ys[b] - ys[a]))
            {
                inside = !inside;
            }
        }
        return inside;
    }

    /// <summary>
    /// Each sample becomes inside(old) or outside(old) as its centre lies in the polygon whose
    /// vertices are given in sample indices.
    /// </summary>
    static unsafe void Shape(WaveField* w, double[] xs, double[] ys, Func<NComplex, NComplex> inside, Func<NComplex, NComplex> outside)
    {
        vt(w);
        for (int j = 0; j < P(w)->ny; j++)
        {
            for (int i = 0; i < P(w)->nx; i++)
            {
                WaveFieldLib.Complex* c = w->data + Old(w, i, j);
                // Sample (i, j) is tested at its centre in index units.
                var f = Inside(xs, ys, i, j) ? inside : outside;
                // A null function leaves those samples untouched.
                if (f != null)
                {
                    Store(c, f(Load(c)));
                }
            }
        }
    }

    /// <summary>Shape with the first count points of pa, in field coordinates.</summary>
    static unsafe void Shape(WaveField* w, PointArray* pa, int count, Func<NComplex, NComplex> inside, Func<NComplex, NComplex> outside)
    {
        // Asking for more points than the array holds raises InvalidArgument.
        if (!Check(pa->count >= count, ErrorCode.InvalidArgument))
        {
            return;
        }
        var xs = new double[count];
        var ys = new double[count];
        for (int a = 0; a < count; a++)
        {
            // The field's geometry turns field coordinates into the fractional sample indices that
            // Inside compares against.
            xs[a] = FractionalX(w, pa->points[a].x);
            ys[a] = FractionalY(w, pa->points[a].y);
        }
        Shape(w, xs, ys, inside, outside);
    }

    /// <summary>
    /// Sets every sample inside the polygon of all points to v.
    /// </summary>
    internal static unsafe void sz(WaveField* w, PointArray* pa, WaveFieldLib.Complex* v) => Shape(w, pa, pa->count, s => Load(v), null);

    /// <summary>
    /// Same for the triangle formed by the first three points.
    /// </summary>
    internal static unsafe void sy(WaveField* w, PointArray* pa, WaveFieldLib.Complex* v) => Shape(w, pa, 3, s => Load(v), null);

    internal static unsafe void sy(WaveField* w, int x1, int y1, int x2, int y2, int x3, int y3, WaveFieldLib.Complex* v) =>
        Shape(w, new double[] { x1, x2, x3 }, new double[] { y1, y2, y3 }, s => Load(v), null);

    /// <summary>
    /// Multiplies the samples inside the polygon by v.
    /// </summary>
    internal static unsafe void sx(WaveField* w, PointArray* pa, WaveFieldLib.Complex* v) => Shape(w, pa, pa->count, s => s * Load(v), null);

    internal static unsafe void sw(WaveField* w, PointArray* pa, WaveFieldLib.Complex* v) => Shape(w, pa, 3, s => s * Load(v), null);

    /// <summary>
    /// Multiplies inside the triangle by v and zeroes everything outside it.
    /// </summary>
    internal static unsafe void sv(WaveField* w, PointArray* pa, WaveFieldLib.Complex* v) => Shape(w, pa, 3, s => s * Load(v), s => 0);
}
