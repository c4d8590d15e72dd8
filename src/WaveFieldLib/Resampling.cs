using System;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Interpolation, resampling between fields, and the operations that move or resize samples.

internal partial class Module1
{
    /// <summary>Sample (i, j) of a complex-form field, zero outside it.</summary>
    static unsafe NComplex At(WaveField* w, int i, int j) =>
        i >= 0 && i < P(w)->nx && j >= 0 && j < P(w)->ny ? Load(w->data + (long)j * P(w)->nx + i) : NComplex.Zero;

    /// <summary>Taps a side of each interpolation.</summary>
    static int Radius(Interpol ip) => ip switch
    {
        Interpol.Bilinear => 1,
        Interpol.Bicubic => 2,
        Interpol.Sinc4 => 4,
        Interpol.Sinc8 => 8,
        Interpol.Sinc16 => 16,
        _ => 0,
    };

    static double Sinc(double t) => t == 0 ? 1 : Math.Sin(Math.PI * t) / (Math.PI * t);

    /// <summary>Weight of a sample at distance t.</summary>
    static double Kernel(Interpol ip, double t)
    {
        t = Math.Abs(t);
        switch (ip)
        {
            case Interpol.Bilinear:
                return Math.Max(0, 1 - t);
            case Interpol.Bicubic:
                // Cubic convolution, a = -1/2.
                return t < 1 ? (1.5 * t - 2.5) * t * t + 1 : t < 2 ? ((-0.5 * t + 2.5) * t - 4) * t + 2 : 0;
            default:
                // Sinc windowed by the central lobe of a sinc as wide as the taps (Lanczos).
                int r = Radius(ip);
                return t < r ? Sinc(t) * Sinc(t / r) : 0;
        }
    }

    /// <summary>The complex-form field w interpolated at fractional indices (fi, fj).</summary>
    internal static unsafe NComplex Interpolate(WaveField* w, double fi, double fj, Interpol ip)
    {
        if (ip == Interpol.NearestNeighbor)
        {
            return At(w, (int)Math.Floor(fi + 0.5), (int)Math.Floor(fj + 0.5));
        }
        int r = Radius(ip), i0 = (int)Math.Floor(fi), j0 = (int)Math.Floor(fj);
        NComplex sum = NComplex.Zero;
        for (int j = j0 - r + 1; j <= j0 + r; j++)
        {
            double wy = Kernel(ip, fj - j);
            for (int i = i0 - r + 1; wy != 0 && i <= i0 + r; i++)
            {
                double wx = Kernel(ip, fi - i);
                if (wx != 0)
                {
                    sum += wx * wy * At(w, i, j);
                }
            }
        }
        return sum;
    }

    /// <summary>Fractional index in f of the coordinate x (along x) of this field.</summary>
    static unsafe double FractionalX(WaveField* f, double x) => (x - io((FieldParam*)f, P(f)->nx / 2)) / P(f)->px + P(f)->nx / 2;

    static unsafe double FractionalY(WaveField* f, double y) => (y - il((FieldParam*)f, P(f)->ny / 2)) / P(f)->py + P(f)->ny / 2;

    /// <summary>
    /// Source interpolated at each sample position of this field and combined by op; with
    /// insideOnly, samples outside the source are left as they are; with clear, the field is zeroed
    /// before any is stored. The values are all taken before any is combined, so source may be this field.
    /// </summary>
    static unsafe void Resample(WaveField* w, WaveField* source, Interpol ip, bool insideOnly, Func<NComplex, NComplex, NComplex> op, bool clear = false)
    {
        vt(w);
        vt(source);
        FieldParamLayout* p = P(w), q = P(source);
        long n = jk((FieldParam*)w);
        var values = (WaveFieldLib.Complex*)@new((ulong)n * 8);
        var skip = new bool[n];
        for (int j = 0; j < p->ny; j++)
        {
            double fj = FractionalY(source, il((FieldParam*)w, j));
            for (int i = 0; i < p->nx; i++)
            {
                double fi = FractionalX(source, io((FieldParam*)w, i));
                bool inside = fi >= -0.5 && fi <= q->nx - 0.5 && fj >= -0.5 && fj <= q->ny - 0.5;
                long k = (long)j * p->nx + i;
                skip[k] = insideOnly && !inside;
                Store(values + k, skip[k] ? NComplex.Zero : Interpolate(source, fi, fj, ip));
            }
        }
        if (clear)
        {
            yv(w);
        }
        for (long k = 0; k < n; k++)
        {
            if (!skip[k])
            {
                Store(w->data + k, op(Load(w->data + k), Load(values + k)));
            }
        }
        NativeFreeRaw(values);
    }

    internal static unsafe void yn(WaveField* w, WaveField* source, Interpol ip) => Resample(w, source, ip, false, (a, b) => a + b);

    internal static unsafe void ym(WaveField* w, WaveField* source, Interpol ip) => Resample(w, source, ip, false, (a, b) => a * b);

    internal static unsafe void yl(WaveField* w, WaveField* source, Interpol ip, bool clear) => Resample(w, source, ip, true, (a, b) => b, clear);

    /// <summary>
    /// The field becomes nx x ny samples, sample (i, j) taken from index from(i, j) of the old
    /// samples, or zero where that is -1.
    /// </summary>
    static unsafe void Reshape(WaveField* w, int nx, int ny, Func<int, int, long> from)
    {
        vt(w);
        var block = (WaveFieldLib.Complex*)@new((ulong)nx * (ulong)ny * 8);
        for (int j = 0; j < ny; j++)
        {
            for (int i = 0; i < nx; i++)
            {
                long k = from(i, j);
                if (k >= 0)
                {
                    block[(long)j * nx + i] = w->data[k];
                }
            }
        }
        SetData(w, block, nx, ny);
    }

    static unsafe long Old(WaveField* w, int i, int j) =>
        i >= 0 && i < P(w)->nx && j >= 0 && j < P(w)->ny ? (long)j * P(w)->nx + i : -1;

    internal static unsafe void wc(WaveField* w, Axis axis, double d) => wc(w, axis == Axis.X ? d : 0, axis == Axis.Y ? d : 0);

    /// <summary>Moves the data by round(d / pitch) samples, zeros behind.</summary>
    internal static unsafe void wc(WaveField* w, double dx, double dy)
    {
        int sx = (int)Math.Round(dx / P(w)->px), sy = (int)Math.Round(dy / P(w)->py);
        Reshape(w, P(w)->nx, P(w)->ny, (i, j) => Old(w, i - sx, j - sy));
    }

    /// <summary>Circular shift of the data by (sx, sy) samples.</summary>
    internal static unsafe void CircularShift(WaveField* w, int sx, int sy)
    {
        int nx = P(w)->nx, ny = P(w)->ny;
        Reshape(w, nx, ny, (i, j) => Old(w, ((i - sx) % nx + nx) % nx, ((j - sy) % ny + ny) % ny));
    }

    internal static unsafe void wb(WaveField* w) => CircularShift(w, P(w)->nx / 2, P(w)->ny / 2);

    /// <summary>n quarter turns counterclockwise (y up); the pitches turn with the axes.</summary>
    internal static unsafe void wa(WaveField* w, int n)
    {
        for (int t = (n % 4 + 4) % 4; t > 0; t--)
        {
            int ny = P(w)->ny;
            Reshape(w, ny, P(w)->nx, (i, j) => Old(w, j, ny - 1 - i));
            (P(w)->px, P(w)->py) = (P(w)->py, P(w)->px);
        }
    }

    internal static unsafe void vz(WaveField* w, bool interval)
    {
        Reshape(w, P(w)->ny, P(w)->nx, (i, j) => Old(w, j, i));
        if (interval)
        {
            (P(w)->px, P(w)->py) = (P(w)->py, P(w)->px);
        }
    }

    /// <summary>The factors f = m + 1 of the size operations; m must not be negative.</summary>
    static bool Factors(int mx, int my) => Check(mx >= 0 && my >= 0, ErrorCode.InvalidArgument);

    internal static unsafe void vo(WaveField* w, int mx, int my)
    {
        if (Factors(mx, my))
        {
            int nx = P(w)->nx, ny = P(w)->ny, NX = nx * (mx + 1), NY = ny * (my + 1);
            int ox = NX / 2 - nx / 2, oy = NY / 2 - ny / 2;
            Reshape(w, NX, NY, (i, j) => Old(w, i - ox, j - oy));
        }
    }

    internal static unsafe void vo(WaveField* w, int m) => vo(w, m, m);

    internal static unsafe void vn(WaveField* w, int mx, int my)
    {
        int nx = P(w)->nx, ny = P(w)->ny;
        if (Factors(mx, my) && Check(nx / (mx + 1) > 0 && ny / (my + 1) > 0, ErrorCode.InvalidSize))
        {
            int NX = nx / (mx + 1), NY = ny / (my + 1), ox = nx / 2 - NX / 2, oy = ny / 2 - NY / 2;
            Reshape(w, NX, NY, (i, j) => Old(w, i + ox, j + oy));
        }
    }

    internal static unsafe void vn(WaveField* w, int m) => vn(w, m, m);

    internal static unsafe void vl(WaveField* w, int m)
    {
        if (Factors(m, m))
        {
            int f = m + 1;
            Reshape(w, P(w)->nx * f, P(w)->ny * f, (i, j) => Old(w, i / f, j / f));
            P(w)->px /= f;
            P(w)->py /= f;
        }
    }

    internal static unsafe void vk(WaveField* w, int m)
    {
        if (Factors(m, m))
        {
            int f = m + 1;
            Reshape(w, P(w)->nx * f, P(w)->ny * f, (i, j) => i % f == 0 && j % f == 0 ? Old(w, i / f, j / f) : -1);
            P(w)->px /= f;
            P(w)->py /= f;
        }
    }

    internal static unsafe void vj(WaveField* w, int m)
    {
        if (Factors(m, m))
        {
            int f = m + 1;
            Reshape(w, P(w)->nx, P(w)->ny, (i, j) => Old(w, i / f * f, j / f * f));
        }
    }

    internal static unsafe void vi(WaveField* w, int m)
    {
        if (Factors(m, m))
        {
            int nx = P(w)->nx, ny = P(w)->ny, f = m + 1;
            Reshape(w, nx * f, ny * f, (i, j) => Old(w, i % nx, j % ny));
        }
    }

    /// <summary>Each block of fx x fy samples to its mean; the pitches grow by the factors.</summary>
    internal static unsafe void vh(WaveField* w, int mx, int my)
    {
        int fx = mx + 1, fy = my + 1;
        if (Factors(mx, my) && Check(P(w)->nx / fx > 0 && P(w)->ny / fy > 0, ErrorCode.InvalidSize))
        {
            Reshape(w, P(w)->nx / fx, P(w)->ny / fy, (i, j) =>
            {
                NComplex sum = NComplex.Zero;
                for (int b = 0; b < fy; b++)
                {
                    for (int a = 0; a < fx; a++)
                    {
                        sum += At(w, i * fx + a, j * fy + b);
                    }
                }
                // The mean goes to the block's first sample, which no other block reads.
                Store(w->data + Old(w, i * fx, j * fy), sum / (fx * fy));
                return Old(w, i * fx, j * fy);
            });
            P(w)->px *= fx;
            P(w)->py *= fy;
        }
    }

    internal static unsafe void vh(WaveField* w, int m) => vh(w, m, m);

    internal static unsafe void vg(WaveField* w, int mx, int my)
    {
        int fx = mx + 1, fy = my + 1;
        if (Factors(mx, my) && Check(P(w)->nx / fx > 0 && P(w)->ny / fy > 0, ErrorCode.InvalidSize))
        {
            Reshape(w, P(w)->nx / fx, P(w)->ny / fy, (i, j) => Old(w, i * fx, j * fy));
            P(w)->px *= fx;
            P(w)->py *= fy;
        }
    }

    internal static unsafe void vg(WaveField* w, int m) => vg(w, m, m);
}
