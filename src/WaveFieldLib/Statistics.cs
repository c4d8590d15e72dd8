/*
 * Converts field samples in place (intensity, log intensity, polar form, amplitude, conjugate),
 * scales them to a given maximum, and snaps phases or amplitudes toward evenly spaced levels. It
 * also computes statistics, walking the samples through ForEach over either the window rectangle
 * or the whole field. Sum and Max fold a function of each sample, and averages divide by the
 * window's sample count. The two-field measures require equal sizes and return 0 otherwise. td
 * ends by replacing the samples with a histogram.
 */
using System;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Value conversions, normalization, clipping and field statistics.

internal partial class Module1
{
    internal static unsafe void vw(WaveField* w) => Apply(w, false, s => s.Magnitude * s.Magnitude);

    /// <summary>
    /// log10(1 + |s|^2) maps a zero sample to zero.
    /// </summary>
    internal static unsafe void vv(WaveField* w) => Apply(w, false, s => Math.Log10(1 + s.Magnitude * s.Magnitude));

    internal static unsafe void vu(WaveField* w)
    {
        // Only complex fields change: the real part takes the magnitude and the imaginary part the
        // phase. Fields in any other form are left alone.
        if (P(w)->form == Form.Complex)
        {
            long n = jk((FieldParam*)w);
            for (long k = 0; k < n; k++)
            {
                NComplex s = Load(w->data + k);
                Store(w->data + k, new NComplex(s.Magnitude, s.Phase));
            }
            P(w)->form = Form.Polar;
        }
    }

    internal static unsafe void vs(WaveField* w) => Apply(w, false, s => s.Magnitude);

    internal static unsafe void vp(WaveField* w) => Apply(w, false, NComplex.Conjugate);

    static unsafe void NormalizeTo(WaveField* w, double max, double current)
    {
        // An all-zero field (current 0) is left unchanged. For max 1 and current 4, each sample is
        // scaled by 0.25.
        if (current > 0)
        {
            Apply(w, false, s => s * (max / current));
        }
    }

    /// <summary>
    /// vr normalizes by the largest magnitude in the whole field, vq by the largest in the window.
    /// </summary>
    internal static unsafe void vr(WaveField* w, double max) => NormalizeTo(w, max, tk(w));

    internal static unsafe void vq(WaveField* w, double max) => NormalizeTo(w, max, tl(w));

    /// <summary>The level nearest to v, moved the fraction epsilon of the way to it.</summary>
    static double Clip(double v, double step, double epsilon) => v + epsilon * (Math.Round(v / step) * step - v);

    /// <summary>
    /// Phases snap to multiples of 2 pi / level, so level 4 gives steps of pi / 2. In Clip, v = 0.9
    /// with step 0.5 rounds to the level 1.0: epsilon 1 lands on it, and epsilon 0.5 gives 0.95.
    /// </summary>
    static unsafe void ClipPhase(WaveField* w, int level, double epsilon)
    {
        if (Check(level >= 1, ErrorCode.InvalidArgument))
        {
            Apply(w, false, s => NComplex.FromPolarCoordinates(s.Magnitude, Clip(s.Phase, 2 * Math.PI / level, epsilon)));
        }
    }

    static unsafe void ClipAmplitude(WaveField* w, int level, double epsilon)
    {
        // The step is computed before level is checked, and level 1 is then rejected. With a
        // largest magnitude of 2 and level 3 the step is 1, so magnitudes snap to 0, 1 or 2. step
        // > 0 skips an all-zero field.
        double step = tk(w) / (level - 1);
        if (Check(level >= 2, ErrorCode.InvalidArgument) && step > 0)
        {
            Apply(w, false, s => NComplex.FromPolarCoordinates(Clip(s.Magnitude, step, epsilon), s.Phase));
        }
    }

    /// <summary>
    /// vb and va snap fully to the levels; uz and uy move only the fraction epsilon of the way.
    /// </summary>
    internal static unsafe void vb(WaveField* w, int level) => ClipPhase(w, level, 1);

    internal static unsafe void va(WaveField* w, int level) => ClipAmplitude(w, level, 1);

    internal static unsafe void uz(WaveField* w, int level, double epsilon) => ClipPhase(w, level, epsilon);

    internal static unsafe void uy(WaveField* w, int level, double epsilon) => ClipAmplitude(w, level, epsilon);

    /// <summary>The samples of the window, or of the whole field, in any form.</summary>
    static unsafe void ForEach(WaveField* w, bool inWindow, Action<long> f)
    {
        FieldParamLayout* p = P(w);
        // Window bounds are inclusive. Rows run from bottom to top, and the sample index is j * nx
        // + i.
        WFL_RECT r = inWindow ? p->window : new WFL_RECT { left = 0, right = p->nx - 1, bottom = 0, top = p->ny - 1 };
        for (int j = r.bottom; j <= r.top; j++)
        {
            for (int i = r.left; i <= r.right; i++)
            {
                f((long)j * p->nx + i);
            }
        }
    }

    static unsafe double Sum(WaveField* w, bool inWindow, Func<NComplex, double> f)
    {
        double sum = 0;
        ForEach(w, inWindow, k => sum += f(Sample(w, k)));
        return sum;
    }

    static unsafe double Max(WaveField* w, bool inWindow, Func<NComplex, double> f)
    {
        // Starts at 0, so an empty range gives 0; every function passed in here returns a
        // non-negative value.
        double max = 0;
        ForEach(w, inWindow, k => max = Math.Max(max, f(Sample(w, k))));
        return max;
    }

    static unsafe long WindowCount(WaveField* w)
    {
        WFL_RECT r = P(w)->window;
        // Bounds are inclusive, so left 0 and right 9 give 10 columns.
        return (long)(r.right - r.left + 1) * (r.top - r.bottom + 1);
    }

    static double Square(NComplex s) => s.Real * s.Real + s.Imaginary * s.Imaginary;

    internal static unsafe double tt(WaveField* w) => Sum(w, true, Square);

    internal static unsafe double ts(WaveField* w) => Sum(w, false, Square);

    /// <summary>
    /// Mean power per sample in the window.
    /// </summary>
    internal static unsafe double tr(WaveField* w) => tt(w) / WindowCount(w);

    internal static unsafe double tq(WaveField* w) => Sum(w, true, s => Math.Abs(s.Real));

    internal static unsafe double tp(WaveField* w) => Sum(w, true, s => s.Magnitude);

    internal static unsafe double GetAbsoluteAverage(WaveField* w) => tq(w) / WindowCount(w);

    internal static unsafe double tn(WaveField* w) => tp(w) / WindowCount(w);

    internal static unsafe double tm(WaveField* w) => Max(w, true, s => Math.Abs(s.Real));

    internal static unsafe double tl(WaveField* w) => Max(w, true, s => s.Magnitude);

    internal static unsafe double tk(WaveField* w) => Max(w, false, s => s.Magnitude);

    internal static unsafe double tj(WaveField* w)
    {
        double mean = tn(w);
        // The mean of |s|^2 minus the square of the mean |s|, which is the variance of the
        // magnitude in the window.
        return tr(w) - mean * mean;
    }

    /// <summary>SNR of signal against scale * this field, in this field's window.</summary>
    internal static unsafe double tg(WaveField* w, WaveField* signal, WaveFieldLib.ComplexDouble* scale)
    {
        if (!SameSize(w, signal))
        {
            return 0;
        }
        NComplex a = Load(scale);
        double noise = 0;
        // Noise is the residual left after subtracting scale times w from signal. Zero noise makes
        // the ratio infinite, or NaN if the signal is zero too.
        ForEach(w, true, k => noise += Square(Sample(signal, k) - a * Sample(w, k)));
        double power = 0;
        ForEach(w, true, k => power += Square(Sample(signal, k)));
        return power / noise;
    }

    /// <summary>
    /// Fraction of the total energy that lies inside the window.
    /// </summary>
    internal static unsafe double tf(WaveField* w) => tt(w) / ts(w);

    internal static unsafe double te(WaveField* w, WaveField* signal)
    {
        if (!SameSize(w, signal))
        {
            return 0;
        }
        NComplex product = 0;
        double f2 = 0, s2 = 0;
        ForEach(w, true, k =>
        {
            NComplex f = Sample(w, k), s = Sample(signal, k);
            product += f * NComplex.Conjugate(s);
            f2 += Square(f);
            s2 += Square(s);
        });
        // |sum f conj(s)|^2 / (sum |f|^2 * sum |s|^2) lies between 0 and 1 by Cauchy-Schwarz. It
        // reaches 1 when signal is a complex multiple of w in the window.
        return Square(product) / (f2 * s2);
    }

    /// <summary>The field becomes size x 1 counts of its real parts over [min, max].</summary>
    internal static unsafe void td(WaveField* w, int size)
    {
        if (!Check(size > 0, ErrorCode.InvalidSize))
        {
            return;
        }
        // The range covers the real parts of the whole field, not just the window.
        double min = double.MaxValue, max = double.MinValue;
        ForEach(w, false, k =>
        {
            double v = Sample(w, k).Real;
            (min, max) = (Math.Min(min, v), Math.Max(max, v));
        });
        // The size * 8 bytes, read as floats, give size pairs; each count goes into the real part,
        // at index 2 * bin.
        var counts = (float*)@new((ulong)size * 8);
        ForEach(w, false, k =>
        {
            double t = max > min ? (Sample(w, k).Real - min) / (max - min) : 0;
            // The bin is floor(t * size), clamped so the maximum falls in the last bin. For size
            // 4, min 0 and max 8, v = 6 gives bin 3, while v = 8 gives 4, clamped to 3. When all
            // values are equal, every sample lands in bin 0.
            counts[2 * Math.Min(size - 1, (int)(t * size))]++;
        });
        P(w)->form = Form.Complex;
        // The samples become the size by 1 histogram.
        SetData(w, (WaveFieldLib.Complex*)counts, size, 1);
    }
}
