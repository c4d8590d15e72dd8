using System;
using System.Runtime.InteropServices;
using WaveFieldLib;

// FFTW in single precision (Debian's libfftw3-single3), called in place on the samples.

internal partial class Module1
{
    const string FftwLibrary = "libfftw3f.so.3";
    const string FftwThreadsLibrary = "libfftw3f_threads.so.3";
    const uint FftwEstimate = 1U << 6;

    [DllImport(FftwLibrary)]
    static extern unsafe IntPtr fftwf_plan_dft_2d(int n0, int n1, float* input, float* output, int sign, uint flags);

    [DllImport(FftwLibrary)]
    static extern unsafe IntPtr fftwf_plan_dft_1d(int n, float* input, float* output, int sign, uint flags);

    [DllImport(FftwLibrary)]
    static extern void fftwf_execute(IntPtr plan);

    [DllImport(FftwLibrary)]
    static extern void fftwf_destroy_plan(IntPtr plan);

    [DllImport(FftwThreadsLibrary)]
    static extern int fftwf_init_threads();

    [DllImport(FftwThreadsLibrary)]
    static extern void fftwf_plan_with_nthreads(int threads);

    /// <summary>FFTW's planner is not thread-safe.</summary>
    static readonly object planner = new object();
    static bool fftwThreads;

    /// <summary>
    /// An in-place plan over data (ny rows of nx, or nx alone when ny is 0) with
    /// Global.NumThreads threads; sign -1 forward, +1 backward.
    /// </summary>
    internal static unsafe IntPtr Plan(WaveFieldLib.Complex* data, int nx, int ny, int sign)
    {
        lock (planner)
        {
            if (!fftwThreads)
            {
                fftwThreads = fftwf_init_threads() != 0;
            }
            if (fftwThreads)
            {
                fftwf_plan_with_nthreads(activeThreads);
            }
            return ny == 0 ? fftwf_plan_dft_1d(nx, (float*)data, (float*)data, sign, FftwEstimate)
                : fftwf_plan_dft_2d(ny, nx, (float*)data, (float*)data, sign, FftwEstimate);
        }
    }

    internal static void DestroyPlan(IntPtr plan)
    {
        lock (planner)
        {
            fftwf_destroy_plan(plan);
        }
    }

    /// <summary>RawFft: the plain FFTW transform of the samples, sign s (negative: forward).</summary>
    internal static unsafe void un(WaveFieldLib.WaveField* w, int s)
    {
        vt(w);
        IntPtr plan = Plan(w->data, P(w)->nx, P(w)->ny, s < 0 ? -1 : 1);
        if (Check(plan != IntPtr.Zero, ErrorCode.FftFailed))
        {
            fftwf_execute(plan);
            DestroyPlan(plan);
        }
    }

    internal static void Execute(IntPtr plan) => fftwf_execute(plan);
}
