/*
 * Reports the library version, the platform, process architecture and runtime, and build metadata
 * read from the assembly's attributes, and holds the thread-count settings. Two counts are kept:
 * requestedThreads is the count the caller last asked for, and activeThreads is the count in
 * effect, which Plan passes to FFTW. zt marks the library started and applies the requested count.
 * After that, zp changes only the requested count unless dynamic threads are on. zo and zm save
 * and restore the active count on a stack so that changes can nest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using WaveFieldLib;

// Library start, version and environment information, and the thread settings.

internal partial class Module1
{
    /// <summary>
    /// Both counts start at the processor count, so FFTs use every core before any setting is made.
    /// </summary>
    static int requestedThreads = Environment.ProcessorCount;
    static int activeThreads = Environment.ProcessorCount;
    static bool dynamicThreads;
    static bool started;
    /// <summary>
    /// Active counts pushed by zo, each restored by the matching zm, last in first out.
    /// </summary>
    static readonly Stack<int> savedThreads = new Stack<int>();

    /// <summary>Start: the message level, and the thread count set so far takes effect.</summary>
    internal static unsafe void zt(int level)
    {
        messageLevel = level;
        started = true;
        // A count set with zp before Start is already active; one set after a previous Start while
        // dynamic threads were off waits for this line.
        activeThreads = requestedThreads;
        Log(2, "Wfl " + new string(qe()) + " on " + new string(pr()) + " (" + new string(pw()) + "), "
            + new string(np()) + ", " + activeThreads + " threads, built " + new string(pm()));
    }

    internal static int pu() => 3;

    internal static int pt() => 0;

    internal static int oe() => 0;

    /// <summary>
    /// Joins the three version parts, giving "3.0.0".
    /// </summary>
    internal static unsafe char* qe() => Text(pu() + "." + pt() + "." + oe());

    internal static double os() => Stopwatch.Frequency;

    internal static int po() =>
        OperatingSystem.IsWindows() ? (int)Wfl.Platform.Windows
        : OperatingSystem.IsLinux() ? (int)Wfl.Platform.Linux
        : OperatingSystem.IsMacOS() ? (int)Wfl.Platform.MacOS
        : (int)Wfl.Platform.Other;

    internal static unsafe char* pr() => Text(RuntimeInformation.OSDescription);

    internal static int pn() => (int)RuntimeInformation.ProcessArchitecture;

    internal static unsafe char* pw() => Text(RuntimeInformation.ProcessArchitecture.ToString());

    /// <summary>CreateEnv: the SDK that built the library.</summary>
    internal static int of() => (int)Wfl.DevelopEnv.DotNet;

    internal static unsafe char* od() => Text(".NET SDK");

    internal static unsafe char* oj() => Text(BuildMetadata("CreateEnvVersion"));

    internal static unsafe char* pm() => Text(BuildMetadata("CreateTimeStamp"));

    /// <summary>DevelopEnv: the framework the library was built for.</summary>
    internal static int ps() => (int)Wfl.DevelopEnv.DotNet;

    internal static unsafe char* oq() => Text(typeof(Module1).Assembly.GetCustomAttribute<TargetFrameworkAttribute>().FrameworkName);

    /// <summary>TargetEnv: the runtime the library runs on.</summary>
    internal static int oi() => (int)Wfl.DevelopEnv.DotNet;

    internal static unsafe char* np() => Text(RuntimeInformation.FrameworkDescription);

    /// <summary>
    /// Returns the value of the first AssemblyMetadata attribute whose key matches, or an empty
    /// string when none does.
    /// </summary>
    static string BuildMetadata(string key)
    {
        foreach (var a in typeof(Module1).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
        {
            if (a.Key == key)
            {
                return a.Value;
            }
        }
        return "";
    }

    internal static FftLib pb() => FftLib.Fftw;

    /// <summary>
    /// Any library other than FFTW raises UnsupportedFftLib through Check.
    /// </summary>
    internal static void ou(FftLib lib) => Check(lib == FftLib.Fftw, ErrorCode.UnsupportedFftLib);

    internal static int ow() => Environment.ProcessorCount;

    /// <summary>
    /// Before Start, or with DynamicThreads on, the count takes effect at once; otherwise at the
    /// next Start.
    /// </summary>
    internal static void zp(int th)
    {
        // A count of zero or less raises InvalidArgument and changes neither count.
        if (!Check(th > 0, ErrorCode.InvalidArgument))
        {
            return;
        }
        requestedThreads = th;
        // For example, with dynamic threads off after Start, zp(2) records 2 but FFTs keep the old
        // count until the next Start.
        if (dynamicThreads || !started)
        {
            activeThreads = th;
        }
    }

    /// <summary>
    /// Resets the request to the processor count, under the same timing rule.
    /// </summary>
    internal static void zp() => zp(ow());

    internal static int op() => activeThreads;

    internal static bool ol() => dynamicThreads;

    internal static void pq(bool dynamic)
    {
        dynamicThreads = dynamic;
        // Turning dynamic threads on applies any pending request at once; turning them off leaves
        // the active count as it is.
        if (dynamic)
        {
            activeThreads = requestedThreads;
        }
    }

    internal static void zo(int th)
    {
        if (Check(th > 0, ErrorCode.InvalidArgument))
        {
            // The current active count is saved before zp changes it, so zm can bring it back.
            savedThreads.Push(activeThreads);
            zp(th);
        }
    }

    /// <summary>
    /// The count the next zm would restore, or the active count when nothing is saved.
    /// </summary>
    internal static int zn() => savedThreads.Count > 0 ? savedThreads.Peek() : activeThreads;

    internal static int zm()
    {
        if (savedThreads.Count > 0)
        {
            // The saved count is reapplied through zp, so it follows the same started and dynamic
            // rules; with nothing saved, nothing changes.
            int th = savedThreads.Pop();
            zp(th);
            return th;
        }
        return activeThreads;
    }
}
