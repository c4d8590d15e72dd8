using System;
using System.Runtime.InteropServices;

namespace WaveFieldLib
{
    // The structs the Module1 routines work on. Sizes are the byte counts the wrappers pass to
    // @new and delete; the placeholders of Module1.ixx.cs (Complex, ComplexDouble, FieldParam,
    // RMatrix, CtShiftedFresnelPropDescriptor) are read through the layouts below.

    internal enum Interpol { NearestNeighbor, Bilinear, Bicubic, Sinc4, Sinc8, Sinc16 }
    internal enum WindowFunc { None, Rect, Hanning }
    internal enum Axis { X, Y }
    internal enum FftLib { Fftw }
    internal enum ErrorHandling { Exception, Message, Ignore }
    internal enum ErrorCode
    {
        NoError, SizeMismatch, PitchMismatch, InvalidSize, InvalidPitch, InvalidWavelength,
        InvalidArgument, IndexOutOfRange, IncompatibleDescriptor, UnsupportedFftLib, FftFailed
    }
    internal enum Space { Real, Fourier }
    internal enum Form { Complex, Polar }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct Vector { public double x, y, z; }

    /// <summary>u, v, w and the wavelength; the first 24 bytes read as a Vector.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct SFrequency { public double u, v, w, wavelength; }

    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct Line { public Vector point, direction; }

    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct Plane { public Vector origin, normal; }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct Phase { public double value; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct WFL_RECT { public int left, top, right, bottom; }

    /// <summary>Timestamps in Stopwatch ticks.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    internal struct StopWatch { public long start, total, lap; public int running; }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct InterpolFunc { public Interpol method; public int taps; }

    /// <summary>The 3 x 3 elements, row-major, in a block of their own.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct RMatrixLayout { public double* m; public long count; }

    /// <summary>The plane part first, so a FieldParam pointer is also a Plane pointer.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    internal struct FieldParamLayout
    {
        public Plane plane;
        public int nx, ny;
        public double px, py, wavelength;
        public WFL_RECT window;
        public Space space;
        public Form form;
        /// <summary>1 when these parameters are the head of a WaveField, whose samples follow.</summary>
        public int partOfField;
    }

    [StructLayout(LayoutKind.Sequential, Size = 176)]
    internal unsafe struct WaveField
    {
        public FieldParam param;
        public Complex* data;
        public long capacity;
        public int reuse;
        /// <summary>The descriptor ScaledFft keeps between calls.</summary>
        public ScaledFftDescriptor* sfd;
    }

    /// <summary>Bluestein chirps of one axis: n samples, convolution length m.</summary>
    internal unsafe struct ChirpAxis
    {
        public int n, m;
        public double s;
        public Complex* chirp, kernel, buffer;
        public IntPtr forward, backward;
    }

    [StructLayout(LayoutKind.Sequential, Size = 192)]
    internal struct ScaledFftDescriptor
    {
        public int nx, ny;
        public double s0, t0;
        public ChirpAxis x, y;
    }

    [StructLayout(LayoutKind.Sequential, Size = 192)]
    internal unsafe struct ShiftedFresnelPropDescriptor
    {
        public double distance, destPx, destPy, sourcePx, sourcePy, wavelength;
        public int nx, ny;
        public ScaledFftDescriptor* sfd;
    }

    [StructLayout(LayoutKind.Sequential, Size = 504)]
    internal struct CtShiftedFresnelPropLayout
    {
        public double distance, px, py, wavelength;
        public int nx, ny;
        public ScaledFftDescriptor sfd;
    }

    /// <summary>The carrier direction ref / |ref|; the carrier frequency is that over the wavelength.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal struct SphericalWaveDescriptor { public double wavelength, px, py; public Vector direction; }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct PointArray { public int count; public Vector* points; }
}
