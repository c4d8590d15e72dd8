/*
 * Covers the process-wide Global settings: start-up output, the error-handling modes, build and
 * system information, and thread counts with their push and pop stack. Output is caught at the
 * file-descriptor level, so writes to the C standard error stream are captured. Tests that change
 * global modes restore them in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Wfl;
using Xunit;

public class GlobalTests
{
    [DllImport("libc")] static extern int dup(int fd);
    [DllImport("libc")] static extern int dup2(int fd, int fd2);
    [DllImport("libc")] static extern int close(int fd);

    /// <summary>What the library writes to the C standard error stream while a runs.</summary>
    internal static string Stderr(Action a)
    {
        string path = Path.GetTempFileName();
        // Descriptor 2 is duplicated first so it can be restored; dup2 then points it at the
        // temporary file while a runs.
        int saved = dup(2);
        using (var file = new FileStream(path, FileMode.Create))
        {
            dup2((int)file.SafeFileHandle.DangerousGetHandle(), 2);
            try { a(); } finally { dup2(saved, 2); close(saved); }
        }
        // Read only after the FileStream is closed and descriptor 2 is restored.
        return File.ReadAllText(path);
    }

    [Fact]
    public void StartWritesStartUpInformationOnlyAtLevelTwo()
    {
        Assert.Contains("Wfl 3.0.0", Stderr(() => Global.Start(2)));
        // Level 1 starts silently, and Start() returns to the default level.
        Assert.Equal("", Stderr(() => Global.Start(1)));
        Global.Start();
    }

    [Fact]
    public void ErrorModesThrowWriteOrIgnore()
    {
        var bad = (FftLib)7;
        var e = Assert.Throws<InvalidOperationException>(() => Global.FftLibObject = bad);
        Assert.Equal(Global.GetErrorString(ErrorCode.UnsupportedFftLib), e.Message);
        try
        {
            Global.ErrorHandlingObject = ErrorHandling.Message;
            Assert.Contains(e.Message, Stderr(() => Global.FftLibObject = bad));
            Global.Start(0);
            // At level 0 even Message mode writes nothing; Start(1) turns the messages back on.
            Assert.Equal("", Stderr(() => Global.FftLibObject = bad));
            Global.Start(1);
            Global.ErrorHandlingObject = ErrorHandling.Ignore;
            Assert.Equal("", Stderr(() => Global.FftLibObject = bad));
        }
        finally
        {
            Global.ErrorHandlingObject = ErrorHandling.Exception;
        }
        // None of the refused assignments changed the selected library.
        Assert.Equal(FftLib.Fftw, Global.FftLibObject);
    }

    [Fact]
    public void InformationIsReadFromTheRunningSystemAndTheBuild()
    {
        Assert.Equal("3.0.0", Global.VersionString);
        Assert.Equal((3, 0, 0), (Global.MajorVersion, Global.MinorVersion, Global.PatchNumber));
        Assert.Equal(OperatingSystem.IsLinux(), Global.PlatformObject == Platform.Linux);
        Assert.Equal(RuntimeInformation.OSDescription, Global.PlatformString);
        Assert.Equal(RuntimeInformation.ProcessArchitecture.ToString(), Global.CpuTypeObject.ToString());
        Assert.Equal(Global.CpuTypeObject.ToString(), Global.CpuTypeString);
        Assert.Equal(RuntimeInformation.FrameworkDescription, Global.TargetEnvString);
        Assert.Contains("Version=v10.0", Global.DevelopEnvString);
        Assert.Matches(@"^\d+\.\d+\.\d+", Global.CreateEnvVersionString);
        Assert.InRange(DateTime.Parse(Global.CreateTimeStamp.Replace(" UTC", "")), new DateTime(2026, 1, 1), DateTime.UtcNow);
        Assert.Equal(Stopwatch.Frequency, Global.TickSec);
        Assert.NotEqual(IntPtr.Zero, Global.LogFile);
    }

    [Fact]
    public void ThreadCountsFollowTheDynamicRuleAndTheStack()
    {
        Assert.Equal(Environment.ProcessorCount, Global.NumProcs);
        Global.DynamicThreads = true;
        Global.SetNumThreads(2);
        Global.DynamicThreads = false;
        Global.Start();
        Global.SetNumThreads(3);
        // With DynamicThreads off, SetNumThreads takes effect only at the next Start, so the count
        // is still 2 from the earlier dynamic set.
        Assert.Equal(2, Global.NumThreads);
        Global.Start();
        Assert.Equal(3, Global.NumThreads);
        Global.DynamicThreads = true;
        Global.PushNumThreads(5);
        Assert.Equal(5, Global.NumThreads);
        // PullNumThreads reads the saved count without removing it; PopNumThreads then restores it
        // and returns it.
        Assert.Equal(3, Global.PullNumThreads());
        Assert.Equal(3, Global.PopNumThreads());
        Assert.Equal(3, Global.NumThreads);
        Global.SetNumThreads();
        // With no argument, the count becomes the processor count.
        Assert.Equal(Global.NumProcs, Global.NumThreads);
        Global.DynamicThreads = false;
    }

    [Fact]
    public void PopReturnsTheSavedCountAndARefusedPushSavesNothing()
    {
        Global.DynamicThreads = true;
        Global.SetNumThreads();
        Global.DynamicThreads = false;
        Global.PushNumThreads(Global.NumProcs + 1);
        Global.Start();
        // The non-dynamic push saved the count current at that moment, NumProcs, and Pop returns
        // it.
        Assert.Equal(Global.NumProcs, Global.PopNumThreads());
        Global.DynamicThreads = true;
        Global.PushNumThreads(Global.NumProcs + 1);
        Assert.Throws<InvalidOperationException>(() => Global.PushNumThreads(0));
        // The refused push of 0 saved nothing, so the top of the stack is still the NumProcs saved
        // by the push before it.
        Assert.Equal(Global.NumProcs, Global.PullNumThreads());
        Assert.Equal(Global.NumProcs, Global.PopNumThreads());
        Global.DynamicThreads = false;
    }
}
