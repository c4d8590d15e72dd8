/*
 * Exercises WaveField and FieldParam through their public members: parameter copies and static
 * defaults, sample coordinates, clipped windows, per-sample and constant setters, copies, in-place
 * arithmetic and the three error-handling modes. Field sets size and pitch and takes everything
 * else from the current defaults. Tests that change process-wide defaults or modes therefore
 * restore them in finally blocks.
 */
using System;
using Wfl;
using Xunit;

public class FieldTests
{
    internal static WaveField Field(int nx, int ny, double p = 1e-6)
    {
        var w = new WaveField();
        w.Nx = nx;
        w.Ny = ny;
        w.Px = w.Py = p;
        return w;
    }

    [Fact]
    public void ParametersAndTheirCopy()
    {
        var w = Field(8, 4, 2e-6);
        w.Py = 3e-6;
        w.Wavelength = 500e-9;
        Assert.Equal(2 * Math.PI / 500e-9, w.Wavenumber, 3);
        w.Wavenumber = 2 * Math.PI / 400e-9;
        Assert.Equal(400, w.Wavelength * 1e9, 9);
        w.Origin.X = 1;
        // The copy is a separate snapshot: resizing w afterwards leaves it at 8 by 4, so N stays
        // 32. The origin written through the borrowed Origin vector is carried over.
        var copy = new FieldParam(w);
        w.Nx = 16;
        Assert.Equal((8, 4, 2e-6, 3e-6, 32L), (copy.Nx, copy.Ny, copy.Px, copy.Py, copy.N));
        Assert.Equal(1, copy.Origin.X);
        Assert.Equal(16 * 4, w.GetN());
    }

    [Fact]
    public void DefaultsAreTakenByNewFields()
    {
        Assert.Equal((256, 256, 1e-6, 1e-6, 633e-9), (FieldParam.DefaultNx, FieldParam.DefaultNy, FieldParam.DefaultPx, FieldParam.DefaultPy, FieldParam.DefaultWavelength));
        try
        {
            FieldParam.SetDefault(32, 16, 2e-6, 3e-6, 500e-9);
            // With one argument, both default sizes become 64; the pitches and wavelength set
            // above stay.
            FieldParam.SetDefault(64);
            FieldParam.DefaultPy = 4e-6;
            Assert.Equal(2e-6, FieldParam.DefaultPx);
            var w = new WaveField();
            Assert.Equal((64, 64, 2e-6, 4e-6, 500e-9), (w.Nx, w.Ny, w.Px, w.Py, w.Wavelength));
            Assert.True(w.IsRealSpace && w.IsComplexAmplitude && w.IsComplexForm && !w.IsFourierSpace && !w.IsSpectrum && !w.IsPolarForm);
            Assert.Equal((0, 0, 1), (w.Normal.X, w.Normal.Y, w.Normal.Z));
            FieldParam.DefaultNx = 8;
            FieldParam.DefaultNy = 2;
            w.InitNxNy();
            Assert.Equal((8, 2), (w.Nx, w.Ny));
            Assert.Throws<InvalidOperationException>(() => FieldParam.SetDefault(0));
        }
        finally
        {
            FieldParam.SetDefault(256, 256, 1e-6, 1e-6, 633e-9);
        }
    }

    [Fact]
    public void CoordinatesAndIndices()
    {
        var w = Field(5, 4, 2);
        w.Origin.X = 10;
        w.Origin.Y = -1;
        // The asserted values fit x = origin + (i − nx/2)·p with integer division. nx = 5, p = 2
        // and origin 10 put indices 0..4 at x = 6..14. IndexOfX(11.2) is 2 + 0.6 and rounds to 3;
        // IndexOfY(−4.5) is 2 − 1.75 and rounds to 0.
        Assert.Equal((6, 14, 10, 8), (w.MinX, w.MaxX, w.Width, w.Height));
        Assert.Equal((-5, 1), (w.MinY, w.MaxY));
        Assert.Equal(8, w.XCoordinate(1));
        Assert.Equal(1, w.YCoordinate(3));
        Assert.Equal(3, w.IndexOfX(11.2));
        Assert.Equal(0, w.IndexOfY(-4.5));
    }

    [Fact]
    public void WindowStaysInsideAndResetsOnResize()
    {
        var w = Field(8, 8);
        // The integer window takes two x indices, then two y indices, in either order, and clips
        // them to the field. Here x 2..6 and y 0..7 give 5 × 8 = 40 samples set to 1.
        w.SetWindow(6, 2, -3, 30);
        w.SetConstWin(new Complex(1f, 0f));
        Assert.Equal(5 * 8, w.GetSquareSumWhole());
        Assert.Equal(0, w.GetReal(1, 0));
        Assert.Equal(1, w.GetReal(6, 7));
        var other = Field(8, 8);
        other.SetWindow(0, 3, 4, 5);
        w.SetWindowCommon(other);
        // The common window is the intersection, x 2..3 and y 4..5, and all four samples hold 1.
        Assert.Equal(2 * 2, w.GetSquareSum());
        w.Window = new WFL_RECT(0, 7, 7, 0);
        Assert.Equal(40, w.GetSquareSum());
        w.SetWindow(-1e-6, 0.0);
        // Only two of the ones fall in this window, as the zeroing below confirms with 40 − 2 =
        // 38.
        Assert.Equal(2, w.GetSquareSum());
        w.SetConstWinReal(0);
        Assert.Equal(38, w.GetSquareSumWhole());
        w.Nx = 4;
        w.SetConstWinReal(2);
        // Resizing resets the window to the whole field, so all 4 × 8 samples get 2, each adding
        // 4.
        Assert.Equal(4 * 8 * 4, w.GetSquareSum());
    }

    [Fact]
    public void InitClearAndDataPointer()
    {
        var w = Field(4, 2);
        w.SetReuseMemory(1);
        w.Init(new Complex(1f, 2f));
        Complex first = w.GetDataPointer();
        Assert.Equal(2, first.Imag);
        w.Nx = 2;
        w.SetConst(new Complex(5f, 0f));
        // With memory reuse on, shrinking keeps the same block, so the pointer taken earlier sees
        // the new constant.
        Assert.Equal(5, first.Real);
        w.Clear();
        Assert.Equal(0, w.GetAmplitude(1, 1));
    }

    [Fact]
    public void SamplesAndConstants()
    {
        var w = Field(3, 3);
        w.SetReal(1, 2, 3).SetImag(1, 2, 4);
        Assert.Equal((3, 4, 5, 25), (w.Real(1, 2), w.Imag(1, 2), w.GetAmplitude(1, 2), w.GetIntensity(1, 2)));
        w.SetPhase(1, 2, Math.PI).SetAmplitude(0, 0, 2).SetIntensity(2, 2, 9);
        Assert.Equal(-5, w.GetReal(1, 2), 5);
        Assert.Equal((2, 3), (w.GetReal(0, 0), w.GetReal(2, 2)));
        w.SetConstReal(1).SetConstImag(1);
        w.SetConstPhase(0).SetConstAmplitude(3);
        // 1+i set to phase 0 keeps amplitude √2, and setting amplitude 3 then gives 3+0i.
        Assert.Equal(3, w.GetReal(2, 1), 5);
        Assert.Equal(0, w.GetImag(2, 1), 5);
        Assert.Throws<InvalidOperationException>(() => w.GetReal(3, 0));
    }

    [Fact]
    public void WindowConstantsAndTransferActInsideTheWindow()
    {
        var w = Field(4, 4);
        w.SetWindow(1, 2, 1, 2);
        w.SetConstWinImag(2).SetConstWinPhase(0).SetConstWinAmplitude(3);
        Assert.Equal((3, 0, 0), (w.GetReal(1, 1), w.GetImag(2, 2), w.GetAmplitude(0, 0)));
        var target = Field(4, 4).TransferWindow(w);
        // The target receives the four window samples of amplitude 3, giving 4 × 9.
        Assert.Equal(4 * 9, target.GetSquareSumWhole(), 3);
        Assert.Equal(3, target.GetReal(2, 1), 5);
    }

    [Fact]
    public void CopiesMakeNewFieldsOrTakeTheData()
    {
        var w = Field(4, 2, 3e-6);
        w.SetWindow(1, 2, 0, 0);
        w.Origin.Z = 5;
        w.SetConst(new Complex(1f, 1f));
        var some = w.CopyParam(w);
        Assert.Equal((4, 2, 3e-6, 0), (some.Nx, some.Ny, some.Px, some.Origin.Z));
        Assert.Equal(0, some.GetSquareSumWhole());
        var all = w.CopyParamAll(w);
        // CopyParamAll carries the origin and the window but not the data: N is 8, and the window
        // sum stays 0 until CopyData fills the two window samples of 1+i, each with |1+i|² = 2.
        Assert.Equal((5, 4), (all.Origin.Z, all.GetN() - 4));
        Assert.Equal(0, all.GetSquareSum());
        all.CopyData(w);
        Assert.Equal(4, all.GetSquareSum());
    }

    [Fact]
    public void ArithmeticIsInPlaceOnTheLeftField()
    {
        var a = Field(2, 2).SetConst(new Complex(1f, 1f));
        var b = Field(2, 2).SetConst(new Complex(2f, 0f));
        Assert.Same(a, a + b);
        a = a - new ComplexDouble(0, 1);
        a = a * b * 0.5 * new ComplexDouble(0, 2);
        // a already holds 3+i from the addition; minus i gives 3, and times 2 × 0.5 × 2i gives 6i.
        Assert.Equal(6, a.GetImag(1, 1), 5);
        a = a / b / new ComplexDouble(0, 3) / 0.5;
        Assert.Equal(2, a.GetReal(0, 1), 5);
        a = a + new ComplexDouble(1, 1);
        Assert.Equal(1, a.GetImag(0, 0), 5);
        Assert.Equal(2, b.GetReal(0, 0));
    }

    [Fact]
    public void AddAndMultiplyActOnTheOverlap()
    {
        var a = Field(4, 1).SetConst(new Complex(1f, 0f));
        var b = Field(4, 1).SetConst(new Complex(2f, 0f));
        b.Origin.X = 2e-6;
        a.Add(b);
        // b's origin lies two samples to the right, so a's indices 2 and 3 overlap b's 0 and 1,
        // and only those change.
        Assert.Equal(new double[] { 1, 1, 3, 3 }, new[] { a.GetReal(0, 0), a.GetReal(1, 0), a.GetReal(2, 0), a.GetReal(3, 0) });
        a.Multiply(b);
        Assert.Equal((1, 6), (a.GetReal(1, 0), a.GetReal(3, 0)));
        b.Px = 2e-6;
        Assert.Throws<InvalidOperationException>(() => a.Add(b));
    }

    [Fact]
    public void SizeMismatchThrowsWritesOrIsIgnoredAndLeavesTheField()
    {
        var a = Field(2, 2).SetConst(new Complex(1f, 0f));
        var b = Field(3, 2);
        Assert.Throws<InvalidOperationException>(() => a + b);
        try
        {
            Global.ErrorHandlingObject = ErrorHandling.Message;
            Assert.Contains(Global.GetErrorString(ErrorCode.SizeMismatch), GlobalTests.Stderr(() => a.CopyData(b)));
            Global.ErrorHandlingObject = ErrorHandling.Ignore;
            // In Ignore mode both refused operations write nothing.
            Assert.Equal("", GlobalTests.Stderr(() => (a * b).CopyData(b)));
        }
        finally
        {
            Global.ErrorHandlingObject = ErrorHandling.Exception;
        }
        Assert.Equal(4, a.GetSquareSumWhole());
    }
}
