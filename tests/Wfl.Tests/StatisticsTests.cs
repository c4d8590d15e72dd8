/*
 * Tests the per-sample conversions, polar storage, normalisation, clipping and window statistics
 * of WaveField. Row builds a single-row field whose real parts are the given numbers, so each
 * expected value can be traced by hand from those numbers.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;

public class StatisticsTests
{
    static WaveField Row(params double[] re)
    {
        var w = Field(re.Length, 1);
        for (int i = 0; i < re.Length; i++)
        {
            w.SetReal(i, 0, re[i]);
        }
        return w;
    }

    [Fact]
    public void ConversionsOfEachSample()
    {
        var w = Row(3, -1);
        w.SetImag(0, 0, 4);
        // Sample 0 is 3 + 4i. Its conjugate has −4, and its absolute value is 5 with imaginary
        // part 0, while −1 becomes 1. The intensity is 25. The log intensity of 25 is log10(1 +
        // 625).
        Assert.Equal(-4, w.ConvToConjugate().GetImag(0, 0));
        Assert.Equal((5, 1), (w.ConvToAbsolute().GetReal(0, 0), w.GetReal(1, 0)));
        Assert.Equal(0, w.GetImag(0, 0));
        Assert.Equal(25, w.ConvToIntensity().GetReal(0, 0));
        Assert.Equal(Math.Log10(626), w.ConvToLogIntensity().GetReal(0, 0), 5);
    }

    [Fact]
    public void PolarFormRoundTripAndElementAccess()
    {
        var w = Row(0, -2);
        w.SetImag(0, 0, 3);
        // In polar form, Real, Imag and GetReal still report complex parts: 0 + 3i reads back as
        // (0, 3) and −2 as (−2, 0). SetReal on sample 0 gives 4 + 3i, with intensity 25 and
        // amplitude sum 5 + 2 = 7.
        w.ConvToPolarForm();
        Assert.True(w.IsPolarForm);
        Assert.Equal((0, 3), (w.Real(0, 0), w.Imag(0, 0)), new Tolerance());
        Assert.Equal(3, w.GetAmplitude(0, 0), 6);
        Assert.Equal((-2, 0), (w.GetReal(1, 0), w.GetImag(1, 0)), new Tolerance());
        w.SetReal(0, 0, 4);
        Assert.Equal(25, w.GetIntensity(0, 0), 4);
        Assert.Equal(7, w.GetAmplitudeSum(), 5);
        w.ConvToComplexForm();
        Assert.True(w.IsComplexForm);
        Assert.Equal((4, 3), (w.Real(0, 0), w.Imag(0, 0)));
        Assert.Equal(-2, w.GetReal(1, 0), 5);
    }

    class Tolerance : System.Collections.Generic.IEqualityComparer<(double, double)>
    {
        public bool Equals((double, double) a, (double, double) b) => Math.Abs(a.Item1 - b.Item1) + Math.Abs(a.Item2 - b.Item2) < 1e-6;
        public int GetHashCode((double, double) a) => 0;
    }

    [Fact]
    public void NormalizeTakesTheMaximumOfFieldOrWindow()
    {
        var w = Row(1, -4, 2);
        // Normalize divides by the largest amplitude, 4, so 1 becomes 0.25. Normalize(8) makes the
        // row 2, −8, 4.
        Assert.Equal(0.25, w.Normalize().GetReal(0, 0), 6);
        w.Normalize(8);
        // The window holds only sample 2, whose 4 is scaled to 1, so every sample is divided by 4
        // and −8 becomes −2. NormalizeWin(4) then scales by 4, so 0.5 becomes 2.
        w.SetWindow(2, 2);
        Assert.Equal(1, w.NormalizeWin().GetReal(2, 0), 6);
        Assert.Equal(-2, w.GetReal(1, 0), 6);
        w.NormalizeWin(4);
        Assert.Equal(2, w.GetReal(0, 0), 6);
    }

    [Fact]
    public void ClipsQuantiseToTheirLevels()
    {
        var w = Row(1, 1);
        // Four levels put the phase on multiples of π/2: 0.7 goes to 0, and 1.0 goes to π/2. The
        // partial clip with 0.25 moves 1.0 a quarter of the way to π/2.
        w.SetPhase(0, 0, 0.7).SetPhase(1, 0, 1.0).HardClipPhase(4);
        Assert.Equal((0, Math.PI / 2), (w.GetReal(0, 0) - 1, Math.Atan2(w.GetImag(1, 0), w.GetReal(1, 0))), new Tolerance());
        w.SetPhase(0, 0, 1.0).PartialClipPhase(4, 0.25);
        Assert.Equal(1 + 0.25 * (Math.PI / 2 - 1), Math.Atan2(w.GetImag(0, 0), w.GetReal(0, 0)), 5);
        // Three levels are 0, 0.5 and 1, so 0.3 goes to 0.5 and 0.2 goes to 0. The partial clip
        // with 0.5 moves 0.3 halfway to 0.5, giving 0.4. A single level throws.
        var a = Row(0.3, 0.2, 1).HardClipAmplitude(3);
        Assert.Equal((0.5, 0), (a.GetReal(0, 0), a.GetReal(1, 0)), new Tolerance());
        a = Row(0.3, 1).PartialClipAmplitude(3, 0.5);
        Assert.Equal(0.4, a.GetReal(0, 0), 6);
        Assert.Throws<InvalidOperationException>(() => a.HardClipAmplitude(1));
    }

    [Fact]
    public void StatisticsInTheWindowAndOverTheWhole()
    {
        var w = Row(1, -3, 4, 2);
        w.SetImag(0, 0, 1);
        w.SetWindow(0, 1);
        // The window covers 1 + i and −3: square sum 2 + 9 = 11, and over the whole row 11 + 16 +
        // 4 = 31. The absolute sum uses real parts (1 + 3), while the amplitude sum uses √2 + 3.
        Assert.Equal((11, 31), (w.GetSquareSum(), w.GetSquareSumWhole()), new Tolerance());
        Assert.Equal(5.5, w.GetSquareAverage(), 5);
        Assert.Equal((4, 2), (w.GetAbsoluteSum(), w.GetAbsoluteAverage()));
        Assert.Equal((3, 3), (w.GetAbsoluteMax(), w.GetAmplitudeMax()));
        Assert.Equal(3 + Math.Sqrt(2), w.GetAmplitudeSum(), 5);
        Assert.Equal((3 + Math.Sqrt(2)) / 2, w.GetAmplitudeAverage(), 5);
        // The variance is the mean square minus the squared mean amplitude: 5.5 − ((3 + √2)/2)².
        Assert.Equal(5.5 - Math.Pow((3 + Math.Sqrt(2)) / 2, 2), w.GetAmplitudeVariance(), 5);
        Assert.Equal(4, w.GetAmplitudeMaxWhole());
        Assert.Equal(11.0 / 31, w.GetEnergyRatioInWindow(), 6);
    }

    [Fact]
    public void SnrAndOverlapOfKnownFields()
    {
        var f = Row(1, 1, 1, 1);
        var s = Row(2, 2, 2, 3);
        // s − 2f is 0, 0, 0, 1. The SNR is the energy of s, 21, over that error energy, 1.
        Assert.Equal((4 + 4 + 4 + 9) / 1.0, f.GetSnr(s, new ComplexDouble(2, 0)), 6);
        // The overlap is |Σ f g|² divided by the two energies. A field proportional to f gives 1,
        // an alternating sign gives 0, and s gives 9²/(4·21).
        Assert.Equal(1, f.GetOverlapFactor(Row(-3, -3, -3, -3)), 6);
        Assert.Equal(0, f.GetOverlapFactor(Row(1, -1, 1, -1)), 6);
        Assert.Equal(81.0 / (4 * 21), f.GetOverlapFactor(s), 6);
    }

    [Fact]
    public void HistogramCountsTheRealParts()
    {
        // Four bins over 0 to 4 count 0; 1 and 1; 2; and 4, giving 1, 2, 1, 1. The default bin
        // count is 512.
        var w = Row(0, 1, 1, 4, 2).CreateRealHistogram(4);
        Assert.Equal((4, 1), (w.Nx, w.Ny));
        Assert.Equal(new double[] { 1, 2, 1, 1 }, new[] { w.GetReal(0, 0), w.GetReal(1, 0), w.GetReal(2, 0), w.GetReal(3, 0) });
        Assert.Equal(512, Row(1, 2).CreateRealHistogram().Nx);
    }
}
