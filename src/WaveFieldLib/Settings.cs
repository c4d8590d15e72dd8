using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using WaveFieldLib;

// Library settings: error handling, tolerance, random seed, messages and the texts handed out.

internal partial class Module1
{
    static ErrorHandling errorHandling = ErrorHandling.Exception;
    static int messageLevel = 1;
    static double positionTolerance = 1e-12;
    /// <summary>The one generator of the random-phase routines.</summary>
    static Random random = new Random(0);
    static readonly Dictionary<string, IntPtr> texts = new Dictionary<string, IntPtr>();
    static IntPtr logFile;

    /// <summary>A NUL-terminated copy of s that lives as long as the library.</summary>
    internal static unsafe char* Text(string s)
    {
        lock (texts)
        {
            if (!texts.TryGetValue(s, out IntPtr p))
            {
                texts[s] = p = Marshal.StringToHGlobalUni(s);
            }
            return (char*)p;
        }
    }

    internal static ErrorHandling ok() => errorHandling;

    internal static void ot(ErrorHandling mode) => errorHandling = mode;

    internal static double oc() => positionTolerance;

    internal static void pc(double tolerance) => positionTolerance = tolerance;

    internal static void pv(int seed) => random = new Random(seed);

    internal static unsafe char* zk(ErrorCode n) => Text(ErrorText(n));

    static string ErrorText(ErrorCode n) => n switch
    {
        ErrorCode.NoError => "No error.",
        ErrorCode.SizeMismatch => "The numbers of samples do not match.",
        ErrorCode.PitchMismatch => "The sampling intervals do not match.",
        ErrorCode.InvalidSize => "The number of samples must be positive.",
        ErrorCode.InvalidPitch => "The sampling interval must be positive.",
        ErrorCode.InvalidWavelength => "The wavelength must be positive.",
        ErrorCode.InvalidArgument => "An argument is out of its range.",
        ErrorCode.IndexOutOfRange => "The sample index is outside the field.",
        ErrorCode.IncompatibleDescriptor => "The descriptor does not fit the propagation.",
        ErrorCode.UnsupportedFftLib => "The FFT library is not supported.",
        ErrorCode.FftFailed => "The FFT library could not plan the transform.",
        _ => "Unknown error.",
    };

    /// <summary>
    /// The one routine that raises an error: Exception mode throws, Message mode writes the text
    /// to LogFile, Ignore does nothing. The caller then leaves its object unchanged.
    /// </summary>
    internal static void RaiseError(ErrorCode code)
    {
        string text = ErrorText(code);
        if (errorHandling == ErrorHandling.Exception)
        {
            throw new InvalidOperationException(text);
        }
        if (errorHandling == ErrorHandling.Message)
        {
            Log(1, "Wfl error: " + text);
        }
    }

    /// <summary>Raises code unless ok holds; returns ok.</summary>
    internal static bool Check(bool ok, ErrorCode code)
    {
        if (!ok)
        {
            RaiseError(code);
        }
        return ok;
    }

    /// <summary>Writes a line to LogFile when the message level is at least level.</summary>
    internal static unsafe void Log(int level, string line)
    {
        if (messageLevel >= level)
        {
            IntPtr stream = (IntPtr)oo();
            CPuts(line + "\n", stream);
            CFlush(stream);
        }
    }

    /// <summary>LogFile: the C standard error stream.</summary>
    internal static unsafe _iobuf* oo()
    {
        if (logFile == IntPtr.Zero)
        {
            logFile = *(IntPtr*)NativeLibrary.GetExport(NativeLibrary.Load("libc.so.6"), "stderr");
        }
        return (_iobuf*)logFile;
    }

    [DllImport("libc", EntryPoint = "fputs")]
    static extern int CPuts(string text, IntPtr stream);

    [DllImport("libc", EntryPoint = "fflush")]
    internal static extern int CFlush(IntPtr stream);
}
