namespace Wfl
{
    /// <summary>Interpolation of resampling and rotation; raw values as the wrappers pass them.</summary>
    public enum Interpol
    {
        NearestNeighbor = 0,
        Bilinear = 1,
        /// <summary>Cubic convolution.</summary>
        Bicubic = 2,
        /// <summary>Windowed sinc, 4 taps a side.</summary>
        Sinc4 = 3,
        Sinc8 = 4,
        /// <summary>Windowed sinc, 16 taps a side; the default of the wrappers.</summary>
        Sinc16 = 5,
    }

    /// <summary>Window of the spherical-wave routines.</summary>
    public enum WindowFunc { None = 0, Rect = 1, Hanning = 2 }

    public enum Axis { X = 0, Y = 1 }

    public enum FftLib { Fftw = 0 }

    public enum ErrorHandling { Exception = 0, Message = 1, Ignore = 2 }

    public enum ErrorCode
    {
        NoError = 0,
        SizeMismatch = 1,
        PitchMismatch = 2,
        InvalidSize = 3,
        InvalidPitch = 4,
        InvalidWavelength = 5,
        InvalidArgument = 6,
        IndexOutOfRange = 7,
        IncompatibleDescriptor = 8,
        UnsupportedFftLib = 9,
        FftFailed = 10,
    }

    /// <summary>Operating system the library runs on.</summary>
    public enum Platform { Windows = 0, Linux = 1, MacOS = 2, Other = 3 }

    /// <summary>Process architecture, numbered as System.Runtime.InteropServices.Architecture.</summary>
    public enum CpuType { X86 = 0, X64 = 1, Arm = 2, Arm64 = 3, Wasm = 4, S390x = 5, LoongArch64 = 6, Armv6 = 7, Ppc64le = 8, RiscV64 = 9 }

    /// <summary>Environment that builds and runs the library.</summary>
    public enum DevelopEnv { DotNet = 0 }
}
