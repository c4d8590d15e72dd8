using System;
using System.Runtime.InteropServices;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Centred and scaled Fourier transforms, and propagation between parallel planes.

internal partial class Module1
{
    /// <summary>The space changes; the pitches become the intervals of the other space.</summary>
    static unsafe void SwitchSpace(WaveField* w, Space space)
    {
        FieldParamLayout* p = P(w);
        p->px = 1 / (p->nx * p->px);
        p->py = 1 / (p->ny * p->py);
        p->space = space;
    }

    /// <summary>The centred transform of the samples only, without normalization.</summary>
    static unsafe void CentredFft(WaveField* w, int s)
    {
        int nx = P(w)->nx, ny = P(w)->ny;
        CircularShift(w, -(nx / 2), -(ny / 2));
        un(w, s);
        CircularShift(w, nx / 2, ny / 2);
    }

    /// <summary>Fft: centred; s negative forward, positive backward (divided by nx * ny).</summary>
    internal static unsafe void uo(WaveField* w, int s)
    {
        CentredFft(w, s);
        if (s > 0)
        {
            mj(w, 1.0 / jk((FieldParam*)w));
        }
        SwitchSpace(w, s < 0 ? Space.Fourier : Space.Real);
    }

    /// <summary>FakeFft: the parameter and space change of Fft only.</summary>
    internal static unsafe void um(WaveField* w) => SwitchSpace(w, P(w)->space == Space.Real ? Space.Fourier : Space.Real);

    /// <summary>
    /// Chirps of one axis for the centred transform F(p) = sum f(q) exp(-i 2 pi s p q / n):
    /// F = c*(p) (a conv c)(p) with a(q) = f(q) c*(q), c(m) = exp(i pi s m^2 / n).
    /// </summary>
    static unsafe void BuildAxis(ChirpAxis* a, int n, double s)
    {
        (a->n, a->m, a->s) = (n, 2 * n, s);
        a->chirp = (WaveFieldLib.Complex*)@new((ulong)n * 8);
        a->kernel = (WaveFieldLib.Complex*)@new((ulong)a->m * 8);
        a->buffer = (WaveFieldLib.Complex*)@new((ulong)a->m * 8);
        for (int q = 0; q < n; q++)
        {
            double t = q - n / 2;
            Store(a->chirp + q, NComplex.FromPolarCoordinates(1, -Math.PI * s * t * t / n));
        }
        for (int m = 0; m < n; m++)
        {
            // The kernel carries the 1/m of the backward transform.
            NComplex c = NComplex.FromPolarCoordinates(1.0 / a->m, Math.PI * s * m * (double)m / n);
            Store(a->kernel + m, c);
            Store(a->kernel + (a->m - m) % a->m, c);
        }
        IntPtr plan = Plan(a->kernel, a->m, 0, -1);
        Execute(plan);
        DestroyPlan(plan);
        a->forward = Plan(a->buffer, a->m, 0, -1);
        a->backward = Plan(a->buffer, a->m, 0, 1);
    }

    static unsafe void DestroyAxis(ChirpAxis* a)
    {
        if (a->forward != IntPtr.Zero)
        {
            DestroyPlan(a->forward);
            DestroyPlan(a->backward);
        }
        NativeFreeRaw(a->chirp);
        NativeFreeRaw(a->kernel);
        NativeFreeRaw(a->buffer);
        *a = default;
    }

    /// <summary>The scaled transform of n samples at data, stride apart, in place.</summary>
    static unsafe void ChirpTransform(ChirpAxis* a, WaveFieldLib.Complex* data, long stride)
    {
        NativeMemory.Clear(a->buffer, (nuint)a->m * 8);
        for (int q = 0; q < a->n; q++)
        {
            Store(a->buffer + q, Load(data + q * stride) * Load(a->chirp + q));
        }
        Execute(a->forward);
        for (int m = 0; m < a->m; m++)
        {
            Store(a->buffer + m, Load(a->buffer + m) * Load(a->kernel + m));
        }
        Execute(a->backward);
        for (int p = 0; p < a->n; p++)
        {
            Store(data + p * stride, Load(a->buffer + p) * Load(a->chirp + p));
        }
    }

    internal static unsafe ScaledFftDescriptor* rx(ScaledFftDescriptor* d, int nx, int ny, double s0, double t0)
    {
        if (!Check(nx > 0 && ny > 0, ErrorCode.InvalidSize))
        {
            return d;
        }
        (d->nx, d->ny, d->s0, d->t0) = (nx, ny, s0, t0);
        BuildAxis(&d->x, nx, s0);
        BuildAxis(&d->y, ny, t0);
        return d;
    }

    internal static unsafe ScaledFftDescriptor* rx(ScaledFftDescriptor* d, WaveField* reference, double s0, double t0) =>
        rx(d, P(reference)->nx, P(reference)->ny, s0, t0);

    internal static unsafe bool rw(ScaledFftDescriptor* d, int nx, int ny, double s0, double t0) =>
        d != null && d->nx == nx && d->ny == ny && Math.Abs(d->s0 - s0) <= positionTolerance && Math.Abs(d->t0 - t0) <= positionTolerance;

    internal static unsafe bool mk(ScaledFftDescriptor* a, ScaledFftDescriptor* b) =>
        a == null || b == null ? a == b : rw(a, b->nx, b->ny, b->s0, b->t0);

    internal static unsafe void rv(ScaledFftDescriptor* d)
    {
        DestroyAxis(&d->x);
        DestroyAxis(&d->y);
    }

    /// <summary>d fitted to (nx, ny, s0, t0): kept when compatible, else rebuilt (made when null).</summary>
    static unsafe ScaledFftDescriptor* Fitted(ScaledFftDescriptor* d, int nx, int ny, double s0, double t0)
    {
        if (rw(d, nx, ny, s0, t0))
        {
            return d;
        }
        if (d == null)
        {
            d = (ScaledFftDescriptor*)@new(192);
        }
        else
        {
            rv(d);
        }
        return rx(d, nx, ny, s0, t0);
    }

    /// <summary>The scaled transform of the samples (forward, centred) with descriptor d.</summary>
    static unsafe void ScaledTransform(WaveField* w, ScaledFftDescriptor* d)
    {
        vt(w);
        int nx = P(w)->nx, ny = P(w)->ny;
        for (int j = 0; j < ny; j++)
        {
            ChirpTransform(&d->x, w->data + (long)j * nx, 1);
        }
        for (int i = 0; i < nx; i++)
        {
            ChirpTransform(&d->y, w->data + i, nx);
        }
    }

    /// <summary>ScaledFft: forward, centred, output intervals sx/(nx px), sy/(ny py).</summary>
    internal static unsafe WaveField* ScaledFft(WaveField* w, double sx, double sy)
    {
        FieldParamLayout* p = P(w);
        w->sfd = Fitted(w->sfd, p->nx, p->ny, sx, sy);
        ScaledTransform(w, w->sfd);
        SwitchSpace(w, Space.Fourier);
        p->px *= sx;
        p->py *= sy;
        return w;
    }

    /// <summary>
    /// Multiplies the spectrum by exp(i 2 pi d w(u, v)), zero for evanescent waves and, band
    /// limited, where |u| > 1/(lambda sqrt((2 du d)^2 + 1)) (likewise v).
    /// </summary>
    static unsafe void Transfer(WaveField* w, double d, bool bandLimit)
    {
        FieldParamLayout* p = P(w);
        double k2 = 1 / (p->wavelength * p->wavelength);
        double ulim = bandLimit ? 1 / (p->wavelength * Math.Sqrt(Math.Pow(2 * p->px * d, 2) + 1)) : double.MaxValue;
        double vlim = bandLimit ? 1 / (p->wavelength * Math.Sqrt(Math.Pow(2 * p->py * d, 2) + 1)) : double.MaxValue;
        Fill(w, (u, v, s) =>
        {
            double w2 = k2 - u * u - v * v;
            return w2 < 0 || Math.Abs(u) > ulim || Math.Abs(v) > vlim ? 0 : s * NComplex.FromPolarCoordinates(1, 2 * Math.PI * d * Math.Sqrt(w2));
        });
        p->plane.origin.z += d;
    }

    internal static unsafe void uk(WaveField* w, double d)
    {
        uo(w, -1);
        Transfer(w, d, true);
        uo(w, 1);
    }

    internal static unsafe void uj(WaveField* w, double d)
    {
        uo(w, -1);
        Transfer(w, d, false);
        uo(w, 1);
    }

    internal static unsafe void ui(WaveField* w, double d) => Transfer(w, d, true);

    /// <summary>
    /// Single-FFT Fresnel transform: chirp, centred transform (backward for d &lt; 0), chirp;
    /// output pitch lambda |d| / (n p).
    /// </summary>
    internal static unsafe void ud(WaveField* w, double d)
    {
        if (!Check(d != 0, ErrorCode.InvalidArgument))
        {
            return;
        }
        FieldParamLayout* p = P(w);
        double lambda = p->wavelength, area = p->px * p->py;
        Fill(w, (x, y, s) => s * NComplex.FromPolarCoordinates(1, Math.PI * (x * x + y * y) / (lambda * d)));
        CentredFft(w, d > 0 ? -1 : 1);
        p->px = lambda * Math.Abs(d) / (p->nx * p->px);
        p->py = lambda * Math.Abs(d) / (p->ny * p->py);
        NComplex factor = NComplex.FromPolarCoordinates(area / (lambda * d), 2 * Math.PI * d / lambda - Math.PI / 2);
        Fill(w, (x, y, s) => s * factor * NComplex.FromPolarCoordinates(1, Math.PI * (x * x + y * y) / (lambda * d)));
        p->plane.origin.z += d;
    }

    /// <summary>
    /// Lens of focal length f, front to back focal plane (back: the inverse): factor times the
    /// centred transform, pitch lambda |f| / (n p).
    /// </summary>
    static unsafe void FourierLens(WaveField* w, double f, bool back)
    {
        if (!Check(f != 0, ErrorCode.InvalidArgument))
        {
            return;
        }
        FieldParamLayout* p = P(w);
        double lambda = p->wavelength, area = p->px * p->py, k = 2 * Math.PI / lambda;
        CentredFft(w, (f > 0) == back ? 1 : -1);
        p->px = lambda * Math.Abs(f) / (p->nx * p->px);
        p->py = lambda * Math.Abs(f) / (p->ny * p->py);
        NComplex factor = back ? NComplex.FromPolarCoordinates(area / (lambda * f), Math.PI / 2 - 2 * k * f)
            : NComplex.FromPolarCoordinates(area / (lambda * f), 2 * k * f - Math.PI / 2);
        Apply(w, false, s => s * factor);
        p->plane.origin.z += back ? -2 * f : 2 * f;
    }

    internal static unsafe void uc(WaveField* w, double f) => FourierLens(w, f, false);

    internal static unsafe void ub(WaveField* w, double f) => FourierLens(w, f, true);
}
