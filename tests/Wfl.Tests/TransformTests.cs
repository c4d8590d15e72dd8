/*
 * Tests the Fourier transforms and propagations of WaveField. Round trips must return the field
 * within a small relative error, and cases with a closed form (a constant, a plane wave, a focus)
 * must give their known values. The tests also check how pitch, origin and the space flags change.
 * Difference gives the square sum of a − b relative to that of b.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;

public class TransformTests
{
    static WaveField Gaussian(int n, double r)
    {
        var w = Field(n, n).SetGaussian(r);
        w.Wavelength = 1e-6;
        return w;
    }

    static double Difference(WaveField a, WaveField b) => (a.CopyParamAll(a).CopyData(a) - b).GetSquareSumWhole() / b.GetSquareSumWhole();

    [Fact]
    public void ForwardThenBackwardFftGivesTheFieldBack()
    {
        var w = Gaussian(15, 3e-6).SetReal(1, 2, 5);
        var original = w.CopyParamAll(w).CopyData(w);
        // The odd size 15 and the origin of 7 check the frequency grid: the pitch becomes 1/(15 ×
        // 1e-6), and sample 0 sits at −7/15e-6.
        w.Origin.X = 7;
        w.Fft(-1);
        Assert.True(w.IsFourierSpace);
        Assert.Equal(1 / 15e-6, w.Px, 6);
        Assert.Equal(-7 / 15e-6, w.XCoordinate(0), 6);
        w.Fft(1);
        Assert.True(w.IsRealSpace);
        Assert.Equal(1, w.Px * 1e6, 9);
        Assert.InRange(Difference(w, original), 0, 1e-10);
    }

    [Fact]
    public void TransformsAndReshapingKeepTheWindowAndTheSampleBlock()
    {
        var w = Field(16, 8).SetGaussian(3e-6).SetReal(3, 2, 5);
        w.SetWindow(2, 5, 1, 3);
        double sum = w.GetSquareSum();
        Complex first = w.GetDataPointer();
        w.Fft(-1);
        Assert.Equal(w.GetReal(0, 0), first.Real);
        w.Fft(1);
        // The window's square sum must survive the round trip unchanged, so the inverse transform
        // undoes the forward scaling.
        Assert.Equal(1, w.GetSquareSum() / sum, 5);
        w.SwitchQuadrant();
        Assert.Equal(w.GetReal(0, 0), first.Real);
    }

    [Fact]
    public void CentredAndRawTransformsOfAConstant()
    {
        // The transform of the constant 1 on 4×3 puts the sum 12 on the centre sample (2, 1) and
        // nowhere larger. RawFft puts it on (0, 0) and leaves the pitch at 1e-6.
        var w = Field(4, 3).SetConst(new Complex(1f, 0f)).Fft(-1);
        Assert.Equal((12, 12), (w.GetReal(2, 1), w.GetAmplitudeMaxWhole()), new Near());
        w = Field(4, 3).SetConst(new Complex(1f, 0f)).RawFft(-1);
        Assert.Equal((12, 1e-6), (w.GetReal(0, 0), w.Px), new Near());
        // The raw inverse of that single 12 gives 12 at every sample, so neither raw direction
        // divides by the sample count.
        w.RawFft(1);
        Assert.Equal(12, w.GetReal(3, 2), 5);
        // FakeFft leaves the samples as they are and only sets the pitch to 1/(4 × 1e-6) and the
        // space flag. A second call returns to real space.
        w.FakeFft();
        Assert.Equal((12, 1 / 4e-6), (w.GetReal(3, 2), w.Px), new Near());
        Assert.True(w.FakeFft().IsRealSpace);
    }

    [Fact]
    public void ScaledFftOfOneEqualsFftAndScalesItsIntervals()
    {
        var w = Gaussian(12, 2e-6).SetReal(3, 4, 2);
        var f = w.CopyParamAll(w).CopyData(w).Fft(-1);
        w.ScaledFft(1, 1);
        Assert.Equal(f.Px, w.Px, 6);
        Assert.InRange(Difference(w, f), 0, 1e-9);
        // Halving the scale on 16 samples gives the frequency pitch of a plain transform on 32.
        // The centres are 8 and 16, so narrow index 9, 11 matches wide index 17, 19.
        var narrow = Gaussian(16, 2e-6).ScaledFft(0.5, 0.5);
        var wide = Gaussian(32, 2e-6).Fft(-1);
        Assert.Equal(wide.Px, narrow.Px, 6);
        Assert.Equal(wide.GetReal(17, 19), narrow.GetReal(9, 11), 3);
    }

    [Fact]
    public void ScaledFftDescriptorsCompareByTheirParameters()
    {
        // A descriptor built from sizes and one built from an 8×4 field are equal; a different
        // size or scale makes it incompatible; the default descriptor fits nothing; a zero size
        // throws.
        var a = new ScaledFftDescriptor(8, 4, 0.5, 2);
        var b = new ScaledFftDescriptor(Field(8, 4), 0.5, 2);
        Assert.True(a.IsCompatibleWith(8, 4, 0.5, 2) && a == b);
        Assert.False(a.IsCompatibleWith(8, 8, 0.5, 2) || a.IsCompatibleWith(8, 4, 0.5, 2.1));
        Assert.True(a != new ScaledFftDescriptor(8, 4, 1, 2));
        Assert.True(a != null && !(null == b));
        Assert.False(new ScaledFftDescriptor().IsCompatibleWith(8, 4, 0.5, 2));
        Assert.Throws<InvalidOperationException>(() => new ScaledFftDescriptor(0, 4, 1, 1));
        a.Dispose();
        b.Dispose();
    }

    [Fact]
    public void AsmPropOfAPlaneWaveOnlyTurnsItsPhase()
    {
        var w = Field(32, 32);
        w.Wavelength = 1e-6;
        // A direction cosine of 4/32 fits the grid exactly, so propagation only multiplies by
        // exp(2πi · 20 · √(1 − cos²)), where d/λ = 20.
        double cos = 4 / 32.0;
        w.SetPlaneWave(cos, 0, new Phase(0));
        var before = w.CopyParamAll(w).CopyData(w);
        w.AsmProp(20e-6);
        Assert.Equal(20e-6, w.Origin.Z);
        double turn = 2 * Math.PI * 20 * Math.Sqrt(1 - cos * cos);
        before.MultiplyPlaneWave(0, 0, new Phase(turn));
        Assert.InRange(Difference(w, before), 0, 1e-9);
        w.ExactAsmProp(-20e-6);
        Assert.Equal(0, w.Origin.Z);
        before.MultiplyPlaneWave(0, 0, new Phase(-turn));
        Assert.InRange(Difference(w, before), 0, 1e-9);
    }

    [Fact]
    public void AsmPropThereAndBackReturnsTheField()
    {
        var w = Gaussian(64, 4e-6);
        var original = w.CopyParamAll(w).CopyData(w);
        w.AsmProp(30e-6).AsmProp(-30e-6);
        Assert.InRange(Difference(w, original), 0, 1e-8);
        // In Fourier space, AsmPropFs also moves Origin.Z, so the pair returns it to 0.
        w.Fft(-1).AsmPropFs(10e-6).AsmPropFs(-10e-6).Fft(1);
        Assert.InRange(Difference(w, original), 0, 1e-8);
        Assert.Equal(0, w.Origin.Z);
    }

    [Fact]
    public void FresnelPropSetsItsPitchAndReturnsWithMinusD()
    {
        var w = Gaussian(32, 4e-6);
        var original = w.CopyParamAll(w).CopyData(w);
        // The single-FFT Fresnel pitch is λ|d|/(N px) = 1e-6 × 64e-6/(32 × 1e-6) = 2e-6. The
        // Gaussian stays peaked at centre sample 16, and propagating back restores a pitch of
        // 1e-6. A distance of 0 throws.
        w.FresnelProp(-64e-6);
        Assert.Equal((2e-6, -64e-6), (w.Px, w.Origin.Z), new Near());
        Assert.Equal(w.GetAmplitude(16, 16), w.GetAmplitudeMaxWhole(), 6);
        w.FresnelProp(64e-6);
        Assert.Equal(1e-6, w.Py, 12);
        Assert.InRange(Difference(w, original), 0, 1e-9);
        Assert.Throws<InvalidOperationException>(() => w.FresnelProp(0));
    }

    [Fact]
    public void FourierPropFocusesAPlaneWaveOnOneSample()
    {
        var w = Field(16, 16);
        w.Wavelength = 1e-6;
        w.SetPlaneWave(3 / 16.0, 0, new Phase(0));
        var original = w.CopyParamAll(w).CopyData(w);
        // The focal pitch is λf/(N px) = 6.25e-6, and the origin moves by 2f. The plane wave with
        // cosine 3/16 focuses at index 8 + 3 = 11 with amplitude N² px²/(λ f) = 2.56, holding all
        // the energy.
        w.FourierProp(100e-6);
        Assert.Equal((100e-6 / 16e-6, 200e-6), (w.Px * 1e6, w.Origin.Z), new Near());
        Assert.Equal(256 * 1e-12 / 1e-10, w.GetAmplitude(11, 8), 4);
        Assert.Equal(w.GetSquareSumWhole(), w.GetIntensity(11, 8), 4);
        w.BackFourierProp(100e-6);
        Assert.InRange(Difference(w, original), 0, 1e-9);
        Assert.Equal(0, w.Origin.Z);
    }

    class Near : System.Collections.Generic.IEqualityComparer<(double, double)>
    {
        /// <summary>
        /// Each component must match within 1e-6 relative to the expected value, so an expected 0
        /// needs exact equality.
        /// </summary>
        public bool Equals((double, double) a, (double, double) b) => Math.Abs(a.Item1 - b.Item1) <= 1e-6 * Math.Abs(b.Item1) && Math.Abs(a.Item2 - b.Item2) <= 1e-6 * Math.Abs(b.Item2);
        public int GetHashCode((double, double) a) => 0;
    }
}
