/*
 * Checks the pattern generators on small fields with pitch 1e-6 and centre index n/2: Gaussians,
 * rectangles, plane and quadratic phases, seeded random phases, spherical waves and their windows,
 * flood fill, and polygon and triangle drawing. Expected values are worked out from sample
 * coordinates x = (i − n/2)·1e-6.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;

public class PatternTests
{
    static double PhaseAt(WaveField w, int i, int j) => Math.Atan2(w.GetImag(i, j), w.GetReal(i, j));

    [Fact]
    public void GaussiansAndRect()
    {
        var w = Field(9, 9).SetGaussian(2e-6, 2, 3);
        // Index 6 is 2e-6 from the centre, one width out, so the value is 3·exp(−1).
        Assert.Equal((3, 3 / Math.E), (w.GetReal(4, 4), w.GetReal(6, 4)), new Near());
        w.SetSeparableGaussian(1e-6, 2e-6, 1, 2, 2);
        // At (6,5), x = 2e-6 and y = 1e-6, so the exponent is (2/1)¹ + (1/2)² = 2.25, and the
        // amplitude is 2.
        Assert.Equal(2 * Math.Exp(-2 - 0.25), w.GetReal(6, 5), 6);
        w.SetEllipticGaussian(1e-6, 2e-6, 4);
        // At (5,5) the scaled radius squared is 1 + 0.25, and order 4 makes the exponent its
        // square.
        Assert.Equal(Math.Exp(-Math.Pow(1 + 0.25, 2)), w.GetReal(5, 5), 6);
        w.SetRect(4e-6, 2e-6, 5);
        // x = −2e-6 and y = 1e-6 lie inside; −3e-6 and 2e-6 lie outside.
        Assert.Equal((5, 5, 0, 0), (w.GetReal(2, 4), w.GetReal(4, 5), w.GetReal(1, 4), w.GetReal(4, 6)));
        Assert.Equal(1, Field(3, 3).SetRect(1e-6, 1e-6).GetSquareSumWhole());
    }

    [Fact]
    public void PlaneWavesAndQuadraticPhase()
    {
        var w = Field(8, 8);
        w.Wavelength = 1e-6;
        w.SetPlaneWave(0.1, 0, new Phase(0.5));
        // Index 6 sits at x = 2e-6, so the phase is 2π·0.1·x/λ plus the 0.5 offset.
        Assert.Equal(2 * Math.PI * 0.1 * 2 + 0.5, PhaseAt(w, 6, 0), 5);
        w.MultiplyPlaneWave(-0.1, 0, new Phase(-0.5));
        Assert.Equal(0, PhaseAt(w, 7, 3), 5);
        w.SetQuadraticPhase(1e-3);
        // At (6,6), r² = 8e-12, and focal length 1e-3 with λ = 1e-6 gives −π r²/(λ f).
        Assert.Equal(-Math.PI * 8e-12 / 1e-9, PhaseAt(w, 6, 6), 5);
        w.MultiplyQuadraticPhase(-1e-3);
        Assert.Equal(0, PhaseAt(w, 6, 6), 5);
    }

    [Fact]
    public void RandomPhaseRepeatsWithTheSeedPerBlock()
    {
        var a = Field(4, 4).SetConst(new Complex(2f, 0f));
        var b = Field(4, 4).SetConst(new Complex(2f, 0f));
        Global.RandomSeed = 7;
        a.SetRandomPhase(2);
        Global.RandomSeed = 7;
        b.SetRamdomPhase(2).ModRamdomPhase();
        Assert.Equal(2, a.GetAmplitude(3, 1), 5);
        // Block size 2 gives the 2 × 2 block at the origin one shared phase, and the amplitude is
        // kept.
        Assert.Equal(PhaseAt(a, 0, 0), PhaseAt(a, 1, 1), 6);
        Assert.NotEqual(PhaseAt(a, 0, 0), PhaseAt(a, 2, 0), 3);
        Assert.NotEqual(PhaseAt(a, 0, 0), PhaseAt(b, 0, 0), 3);
        Global.RandomSeed = 7;
        a.SetRamdomPhase().ModRandomPhase(4);
        Global.RandomSeed = 7;
        b.SetRandomPhase(1).ModRamdomPhase(4);
        // Resetting the seed before each pair makes the two call orders produce identical fields.
        Assert.Equal(0, (a - b).GetSquareSumWhole(), 9);
    }

    [Fact]
    public void SphericalWavesStayInTheirAliasFreeSquare()
    {
        var swd = new SphericalWaveDescriptor(1e-6, 1e-6, 1e-6, new Vector(0, 0, 1));
        // Equality compares the normalised direction, so (0,0,1) and (0,0,5) match.
        Assert.True(swd == new SphericalWaveDescriptor(1e-6, 1e-6, 1e-6, new Vector(0, 0, 5)));
        Assert.True(swd != new SphericalWaveDescriptor(1e-6, 1e-6, 1e-6, new Vector(0, 1, 5)));
        Assert.True(swd != null && !(null == swd));
        var w = Field(64, 1);
        w.Wavelength = 1e-6;
        w.AddSphericalWaveSqr(swd, 0, 0, -20e-6, 2, 0.5);
        double r = Math.Sqrt(5e-6 * 5e-6 + 20e-6 * 20e-6);
        // Index 37 is 5e-6 off axis from the source at z = −20e-6. The amplitude falls as 1/r, and
        // the phase adds 2πr/λ to the 0.5 offset.
        Assert.Equal(2 / r, w.GetAmplitude(37, 0), 0);
        Assert.Equal(Math.IEEERemainder(2 * Math.PI * r / 1e-6 + 0.5, 2 * Math.PI), PhaseAt(w, 37, 0), 4);
        // The local frequency x/(lambda r) reaches 1/(2p) at |x| = r/2, x = 20e-6/sqrt(3).
        Assert.Equal((0, 0), (w.GetAmplitude(20, 0), w.GetAmplitude(44, 0)));
        Assert.NotEqual(0, w.GetAmplitude(21, 0));
        var all = Field(64, 1).AddSphericalWaveSqr(swd, 0, 0, -20e-6, 1, 0, WindowFunc.None);
        Assert.NotEqual(0, all.GetAmplitude(0, 0));
        var taper = Field(64, 1).AddSphericalWaveSqr(swd, 0, 0, -20e-6, 1, 0, WindowFunc.Hanning);
        Assert.Equal(1 / 20e-6, taper.GetAmplitude(32, 0), 0);
        // The Hanning taper keeps the full 1/r on axis but leaves almost nothing just inside the
        // alias-free limit.
        Assert.InRange(taper.GetAmplitude(21, 0) * 20e-6, 0, 0.05);
        Assert.Equal(taper.GetAmplitude(32, 0), Field(64, 1).AddSphericalWaveSqr(swd, 0, 0, -20e-6).GetAmplitude(32, 0), 0);
    }

    [Fact]
    public void FloodFillStopsAtADrawnLine()
    {
        var one = new Complex(1f, 0f);
        var w = Field(5, 5).DrawLine(0, 4, 4, 0, one);
        Assert.Equal(5, w.GetSquareSumWhole());
        w.Paint(0, 0, new Complex(2f, 0f));
        // The diagonal separates the corners: (3,0) is reached, (4,0) lies on the line and (4,4)
        // is beyond it.
        Assert.Equal((2, 1, 0), (w.GetReal(3, 0), w.GetReal(4, 0), w.GetReal(4, 4)));
        // The ten samples with i + j < 4 hold 2, plus the five line samples of 1.
        Assert.Equal(10 * 4 + 5, w.GetSquareSumWhole());
        Assert.Throws<InvalidOperationException>(() => w.Paint(5, 0, one));
    }

    [Fact]
    public void ShapesTakeTheSamplesWhoseCentresLieInsideOrOnTheEdge()
    {
        var two = new Complex(2f, 0f);
        var w = Field(6, 6);
        w.PaintPolygonShape(new PointArray(new Point(-2e-6, -2e-6, 0), new Point(1e-6, -2e-6, 0), new Point(1e-6, 0, 0), new Point(-2e-6, 0, 0)), two);
        // The polygon spans x −2..1 and y −2..0 µm, edges included, so 4 × 3 samples hold 2.
        Assert.Equal(4 * 12, w.GetSquareSumWhole());
        Assert.Equal((2, 2, 0, 0), (w.GetReal(1, 1), w.GetReal(4, 3), w.GetReal(5, 3), w.GetReal(1, 4)));
        w.MultiplyPolygonShape(new PointArray(new Point(-2e-6, -2e-6, 0), new Point(0, -2e-6, 0), new Point(0, 0, 0), new Point(-2e-6, 0, 0)), two);
        // The 3 × 3 samples inside the second square double to 4; the other 3 stay at 2.
        Assert.Equal(4 * 3 + 16 * 9, w.GetSquareSumWhole());
        var t = Field(6, 6).PaintTriangle(0, 0, 4, 0, 0, 4, two);
        // In index coordinates the triangle holds the 15 samples with i + j ≤ 4.
        Assert.Equal(15 * 4, t.GetSquareSumWhole());
        var corners = new PointArray(new Point(-3e-6, -3e-6, 0), new Point(1e-6, -3e-6, 0), new Point(-3e-6, 1e-6, 0));
        Assert.Equal(0, (Field(6, 6).PaintTriangle(corners, two) - t).GetSquareSumWhole());
        t.SetConst(new Complex(1f, 0f)).MultiplyTriangle(corners, two);
        // MultiplyTriangle doubles the 15 inside samples and keeps the 21 outside at 1.
        Assert.Equal(15 * 4 + 21, t.GetSquareSumWhole());
        t.MultiplyTriangleAperture(corners, two);
        // The aperture form doubles the inside again and zeroes the outside, giving 15 × 4².
        Assert.Equal(15 * 16, t.GetSquareSumWhole());
    }

    [Fact]
    public void RefusedDrawingsLeaveTheField()
    {
        var one = new Complex(1f, 0f);
        var w = Field(4, 4);
        Assert.Throws<InvalidOperationException>(() => w.PaintTriangle(new PointArray(new Point(0, 0, 0), new Point(1e-6, 0, 0)), one));
        Assert.Throws<InvalidOperationException>(() => w.MultiplyTriangleAperture(new PointArray(), one));
        Assert.Equal(0, w.GetSquareSumWhole());
        w.ConvToPolarForm();
        Global.ErrorHandlingObject = ErrorHandling.Ignore;
        w.Paint(4, 0, one);
        Global.ErrorHandlingObject = ErrorHandling.Exception;
        Assert.True(w.IsPolarForm);
    }

    class Near : System.Collections.Generic.IEqualityComparer<(double, double)>
    {
        public bool Equals((double, double) a, (double, double) b) => Math.Abs(a.Item1 - b.Item1) + Math.Abs(a.Item2 - b.Item2) < 1e-6;
        /// <summary>
        /// A constant hash puts every tuple in one bucket, so Equals alone decides.
        /// </summary>
        public int GetHashCode((double, double) a) => 0;
    }
}
