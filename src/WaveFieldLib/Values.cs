/*
 * Reads, writes and combines native single-precision complex samples and small value structs
 * through raw pointers. Each Complex is two adjacent floats, real then imaginary. Arithmetic
 * widens both operands to System.Numerics.Complex with Load, computes in double and narrows back
 * with Store, so every result is rounded to float on the write. The constructor-style helpers fill
 * the memory they are given and return the same pointer, so a wrapper can allocate and construct
 * in one expression. The stopwatch helpers keep start, lap and total as Stopwatch ticks and
 * convert to seconds only when read.
 */
using System;
using System.Diagnostics;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Value types: Complex (float re, im), ComplexDouble (double re, im), Phase, StopWatch, WFL_RECT.

internal partial class Module1
{
    internal static unsafe NComplex Load(WaveFieldLib.Complex* c) => new NComplex(((float*)c)[0], ((float*)c)[1]);

    internal static unsafe void Store(WaveFieldLib.Complex* c, NComplex v)
    {
        ((float*)c)[0] = (float)v.Real;
        ((float*)c)[1] = (float)v.Imaginary;
    }

    internal static unsafe NComplex Load(WaveFieldLib.ComplexDouble* c) => new NComplex(((double*)c)[0], ((double*)c)[1]);

    internal static unsafe WaveFieldLib.Complex* hj(WaveFieldLib.Complex* c, float r, float i)
    {
        ((float*)c)[0] = r;
        ((float*)c)[1] = i;
        return c;
    }

    /// <summary>
    /// Both parts are narrowed before delegating, so this stores exactly what the float overload
    /// would.
    /// </summary>
    internal static unsafe WaveFieldLib.Complex* hj(WaveFieldLib.Complex* c, double r, double i) => hj(c, (float)r, (float)i);

    internal static unsafe double ki(WaveFieldLib.Complex* c) => ((float*)c)[0];

    internal static unsafe void kh(WaveFieldLib.Complex* c, double v) => ((float*)c)[0] = (float)v;

    internal static unsafe double kk(WaveFieldLib.Complex* c) => ((float*)c)[1];

    internal static unsafe void kj(WaveFieldLib.Complex* c, double v) => ((float*)c)[1] = (float)v;

    internal static unsafe double kl(WaveFieldLib.Complex* c) => Load(c).Magnitude;

    internal static unsafe double km(WaveFieldLib.Complex* c) => Load(c).Phase;

    internal static unsafe double kn(WaveFieldLib.Complex* c)
    {
        double a = kl(c);
        // The squared magnitude, i.e. the intensity: for 3+4i, kl gives 5 and this returns 25.
        return a * a;
    }

    /// <summary>
    /// Rebuilds the sample from the new amplitude and the old phase. A zero sample has phase 0, so
    /// setting amplitude 2 on it gives 2+0i.
    /// </summary>
    internal static unsafe void ko(WaveFieldLib.Complex* c, double amplitude) => Store(c, NComplex.FromPolarCoordinates(amplitude, km(c)));

    internal static unsafe void kp(WaveFieldLib.Complex* c, double phase) => Store(c, NComplex.FromPolarCoordinates(kl(c), phase));

    /// <summary>
    /// Sets the amplitude to the square root of the intensity and keeps the phase: intensity 9 on a
    /// zero sample gives 3+0i.
    /// </summary>
    internal static unsafe void kq(WaveFieldLib.Complex* c, double intensity) => ko(c, Math.Sqrt(intensity));

    internal static unsafe void kr(WaveFieldLib.Complex* a, WaveFieldLib.Complex* b) => Store(a, Load(a) + Load(b));

    internal static unsafe void ks(WaveFieldLib.Complex* a, WaveFieldLib.Complex* b) => Store(a, Load(a) - Load(b));

    internal static unsafe void kt(WaveFieldLib.Complex* a, WaveFieldLib.Complex* b) => Store(a, Load(a) * Load(b));

    internal static unsafe void kt(WaveFieldLib.Complex* a, double b) => Store(a, Load(a) * b);

    internal static unsafe void ku(WaveFieldLib.Complex* a, WaveFieldLib.Complex* b) => Store(a, Load(a) / Load(b));

    internal static unsafe void ku(WaveFieldLib.Complex* a, double b) => Store(a, Load(a) / b);

    /// <summary>
    /// Exact equality of the two stored float pairs after widening, with no tolerance.
    /// </summary>
    internal static unsafe bool kv(WaveFieldLib.Complex* a, WaveFieldLib.Complex* b) => Load(a) == Load(b);

    internal static unsafe WaveFieldLib.ComplexDouble* ConstructComplexDouble(WaveFieldLib.ComplexDouble* c, double re, double im)
    {
        ((double*)c)[0] = re;
        ((double*)c)[1] = im;
        return c;
    }

    internal static unsafe WaveFieldLib.Phase* qg(WaveFieldLib.Phase* p, double phase)
    {
        p->value = phase;
        return p;
    }

    internal static unsafe WaveFieldLib.Phase* qg(WaveFieldLib.Phase* p, float phase) => qg(p, (double)phase);

    internal static unsafe WaveFieldLib.Phase* qg(WaveFieldLib.Phase* p) => qg(p, 0.0);

    internal static unsafe double ke(WaveFieldLib.Phase* p) => p->value;

    internal static unsafe WaveFieldLib.StopWatch* sk(WaveFieldLib.StopWatch* w)
    {
        *w = default;
        return w;
    }

    internal static unsafe void sj(WaveFieldLib.StopWatch* w) => *w = default;

    /// <summary>Clears the total; a running watch goes on from now.</summary>
    internal static unsafe void si(WaveFieldLib.StopWatch* w)
    {
        w->total = 0;
        // Start and lap both move to now, so the next lap and any open segment count from the
        // reset. The running flag is left as it was.
        w->start = w->lap = Stopwatch.GetTimestamp();
    }

    internal static unsafe void sh(WaveFieldLib.StopWatch* w)
    {
        // A start on a watch that is already running is ignored, so the segment keeps its first
        // start time.
        if (w->running == 0)
        {
            w->start = w->lap = Stopwatch.GetTimestamp();
            w->running = 1;
        }
    }

    internal static unsafe void sg(WaveFieldLib.StopWatch* w)
    {
        if (w->running != 0)
        {
            // Adds only the segment that just finished. Lap is not touched.
            w->total += Stopwatch.GetTimestamp() - w->start;
            w->running = 0;
        }
    }

    /// <summary>Total running time in seconds.</summary>
    internal static unsafe double se(WaveFieldLib.StopWatch* w)
    {
        // A running watch includes its open segment: a total of 2 s plus 0.5 s since start gives
        // 2.5 s, after dividing ticks by Stopwatch.Frequency.
        long ticks = w->total + (w->running != 0 ? Stopwatch.GetTimestamp() - w->start : 0);
        return ticks / (double)Stopwatch.Frequency;
    }

    /// <summary>Seconds since the previous lap or Start.</summary>
    internal static unsafe double sd(WaveFieldLib.StopWatch* w)
    {
        long now = Stopwatch.GetTimestamp();
        // Measured from the lap mark, which si and sh set and each call here advances, so
        // successive calls split time without overlap. Stopping does not move the mark, so a lap
        // keeps counting while the watch is stopped.
        double seconds = (now - w->lap) / (double)Stopwatch.Frequency;
        w->lap = now;
        return seconds;
    }

    internal static unsafe WaveFieldLib.WFL_RECT* zu(WaveFieldLib.WFL_RECT* r, int left, int top, int right, int bottom)
    {
        r->left = left;
        r->top = top;
        r->right = right;
        r->bottom = bottom;
        return r;
    }

    internal static unsafe WaveFieldLib.WFL_RECT* zu(WaveFieldLib.WFL_RECT* r) => zu(r, 0, 0, 0, 0);
}
