/*
 * Tests the resampling, shifting, turning and resizing operations of WaveField on grids whose
 * samples are known numbers, so each expected row can be worked out by hand. Numbered fills a grid
 * with a ramp. Reals reads one row, rounded. Each test then compares rows, or takes the square sum
 * of a difference, which is zero only when every sample matches. The expected values assume that
 * Field gives a pitch of 1e-6 in both axes.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;

public class ResamplingTests
{
    /// <summary>Sample (i, j) = i + 10 j + i j i.</summary>
    static WaveField Numbered(int nx, int ny)
    {
        var w = Field(nx, ny);
        for (int j = 0; j < ny; j++)
        {
            for (int i = 0; i < nx; i++)
            {
                // The real part is i + 10 j and the imaginary part is i j, so row j of the real
                // parts reads 10j, 10j+1, and so on; for example, row 1 of a 4-wide grid is 10,
                // 11, 12, 13.
                w.SetReal(i, j, i + 10 * j).SetImag(i, j, i * j);
            }
        }
        return w;
    }

    static double[] Reals(WaveField w, int j)
    {
        var r = new double[w.Nx];
        // Rounding to four places lets exact array equality pass after interpolation, where a
        // value such as 5.49999999 must compare equal to 5.5.
        for (int i = 0; i < w.Nx; i++) r[i] = Math.Round(w.GetReal(i, j), 4);
        return r;
    }

    [Fact]
    public void EachInterpolationReproducesTheSameGrid()
    {
        var source = Numbered(6, 5);
        // The loop runs over every Interpol value, so an added interpolation is checked too;
        // resampling onto an identical grid must give the source back.
        foreach (Interpol ip in Enum.GetValues(typeof(Interpol)))
        {
            var copy = Field(6, 5).ResamplingCopy(source, ip);
            Assert.Equal(0, (copy - source).GetSquareSumWhole(), 6);
        }
        Assert.Equal(0, (Field(6, 5).ResamplingCopy(source) - source).GetSquareSumWhole(), 6);
    }

    [Fact]
    public void LinearAndCubicReproduceARampBetweenSamples()
    {
        var source = Numbered(12, 1);
        var half = Field(12, 1);
        // Moving the destination origin by half a pitch puts each destination sample midway
        // between two source samples, so the ramp i reads 5.5 at index 5. Nearest neighbour takes
        // 7 at index 6, which is the sample at 6.5, so the tie goes upward.
        half.Origin.X = 0.5e-6;
        foreach (var ip in new[] { Interpol.Bilinear, Interpol.Bicubic })
        {
            half.ResamplingCopy(source, ip);
            Assert.Equal(new[] { 5.5, 6.5, 7.5 }, new[] { Reals(half, 0)[5], Reals(half, 0)[6], Reals(half, 0)[7] });
        }
        half.ResamplingCopy(source, Interpol.NearestNeighbor);
        Assert.Equal(7, half.GetReal(6, 0));
    }

    [Fact]
    public void ResamplingAddsMultipliesOrCopiesWhereTheSourceIs()
    {
        var source = Field(2, 1).SetConst(new Complex(2f, 0f));
        var w = Field(4, 1).SetConst(new Complex(1f, 0f));
        // The 2-wide source covers destination samples 1 and 2; with false the two outer samples
        // keep their 1.
        w.ResamplingCopy(source, Interpol.NearestNeighbor, false);
        Assert.Equal(new double[] { 1, 2, 2, 1 }, Reals(w, 0));
        // Adding gives 4 inside the source. Multiplying then gives 4 × 2 = 8 there, and the
        // samples outside the source end at 0.
        w.ResamplingAdd(source, Interpol.NearestNeighbor).ResamplingMultiply(source, Interpol.NearestNeighbor);
        Assert.Equal(new double[] { 0, 8, 8, 0 }, Reals(w, 0));
        w.ResamplingCopy(source, Interpol.NearestNeighbor);
        Assert.Equal(new double[] { 0, 2, 2, 0 }, Reals(w, 0));
    }

    [Fact]
    public void ResamplingOntoItselfAndNaNSamplesKeepTheValues()
    {
        var w = Numbered(4, 2);
        var row = Reals(w, 1);
        Assert.Equal(row, Reals(w.ResamplingCopy(w), 1));
        // The NaN at index 1 passes through both copy and add, while the other samples are copied,
        // or added to 7 to give 8, 10 and 11.
        var source = Field(4, 1).SetReal(0, 0, 1).SetReal(1, 0, double.NaN).SetReal(2, 0, 3).SetReal(3, 0, 4);
        var seven = new Complex(7f, 0f);
        Assert.Equal(new[] { 1, double.NaN, 3, 4 }, Reals(Field(4, 1).SetConst(seven).ResamplingCopy(source, Interpol.NearestNeighbor, false), 0));
        Assert.Equal(new[] { 8, double.NaN, 10, 11 }, Reals(Field(4, 1).SetConst(seven).ResamplingAdd(source, Interpol.NearestNeighbor), 0));
    }

    [Fact]
    public void ShiftsAndQuadrants()
    {
        // The ramp 0, 1, 2, 3 moves right by about two samples; the vacated samples are filled
        // with 0.
        var w = Numbered(4, 1).ShiftZeroFill(Axis.X, 2.2e-6);
        Assert.Equal(new double[] { 0, 0, 0, 1 }, Reals(w, 0));
        // Row 2 takes row 1 moved one sample left (11, 12, 13) and a zero at the right; row 0 has
        // nothing above it, so it is zero-filled.
        w = Numbered(4, 3).ShiftZeroFill(-1e-6, 1e-6);
        Assert.Equal(new double[] { 11, 12, 13, 0 }, Reals(w, 2));
        Assert.Equal(0, Reals(w, 0)[1]);
        // On a 4×2 grid, row 0 takes row 1 rolled by half its width: 10, 11, 12, 13 becomes 12,
        // 13, 10, 11.
        w = Numbered(4, 2).SwitchQuadrant();
        Assert.Equal(new double[] { 12, 13, 10, 11 }, Reals(w, 0));
    }

    [Fact]
    public void QuarterTurnsAndTransposes()
    {
        var w = Numbered(3, 2);
        w.Py = 2e-6;
        // A quarter turn of the 3×2 grid gives 2×3, and the x pitch takes the old y pitch of 2e-6;
        // row 0 reads old column 0 from the bottom up.
        w.ImageRotation(1);
        Assert.Equal((2, 3, 2e-6), (w.Nx, w.Ny, w.Px));
        Assert.Equal(new double[] { 12, 2 }, Reals(w, 2));
        Assert.Equal(new double[] { 10, 0 }, Reals(w, 0));
        w.ImageRotation(-1);
        Assert.Equal(0, (Numbered(3, 2) - w).GetSquareSumWhole());
        // Four quarter turns are the identity and two are a half turn, so row 0 becomes old row 1
        // reversed.
        w.ImageRotation(4).ImageRotation(2);
        Assert.Equal(new double[] { 12, 11, 10 }, Reals(w, 0));
        w = Numbered(3, 2);
        w.Py = 2e-6;
        // With false, the samples are transposed but the pitches are not, so Px stays 1e-6; row 2
        // holds old column 2. The default call then swaps the pitches too.
        w.Transpose(false);
        Assert.Equal((2, 3, 1e-6), (w.Nx, w.Ny, w.Px));
        Assert.Equal(new double[] { 2, 12 }, Reals(w, 2));
        w.Transpose();
        Assert.Equal(2e-6, w.Px);
    }

    [Fact]
    public void EmbedThenExtractReturnsTheFieldByTheFactorRule()
    {
        var w = Numbered(4, 3);
        // The default embed doubles each axis and centres the field in zeros, so row 3 holds
        // original row 1 framed by two zeros on each side.
        w.Embed();
        Assert.Equal((8, 6), (w.Nx, w.Ny));
        Assert.Equal(new double[] { 0, 0, 10, 11, 12, 13, 0, 0 }, Reals(w, 3));
        w.Extract().Embed(2, 0);
        Assert.Equal((12, 3), (w.Nx, w.Ny));
        w.Extract(2, 0);
        Assert.Equal(0, (Numbered(4, 3) - w).GetSquareSumWhole());
        // The factor rule: Embed(f) multiplies a size by f + 1 and Extract(f) divides by f + 1,
        // truncating. A 4×3 grid goes to 12×9, then to 12/6 = 2 and 9/6 = 1. A factor of 0 leaves
        // its axis unchanged.
        Assert.Equal((2, 1), (w.Embed(2).Extract(5).Nx, w.Ny));
    }

    [Fact]
    public void SizeOperationsByFactor()
    {
        // Subdivide halves the pitch and repeats each sample in a 2×2 block, so row 1 reads 0, 0,
        // 1, 1.
        var w = Numbered(2, 1).Subdivide();
        Assert.Equal((4, 2, 0.5e-6), (w.Nx, w.Ny, w.Px));
        Assert.Equal(new double[] { 0, 0, 1, 1 }, Reals(w, 1));
        w = Numbered(2, 1).EnlargeZeroFill(2);
        Assert.Equal(new double[] { 0, 0, 0, 1, 0, 0 }, Reals(w, 0));
        Assert.Equal(0, Reals(w, 1)[3]);
        // With factor 1, each pair of samples takes the value of its first sample, and the odd
        // last sample stays as it is.
        w = Numbered(5, 1).Pixelation(1);
        Assert.Equal(new double[] { 0, 0, 2, 2, 4 }, Reals(w, 0));
        w = Numbered(2, 1).Replicate(1);
        Assert.Equal(new double[] { 0, 1, 0, 1 }, Reals(w, 1));
        w = Numbered(5, 2).ReduceByAverage(1);
        Assert.Equal((2, 1, 2e-6), (w.Nx, w.Ny, w.Py));
        // With factor 1, 2×2 blocks are averaged, and the fifth column is dropped: (0+1+10+11)/4 =
        // 5.5 and (2+3+12+13)/4 = 7.5.
        Assert.Equal(new double[] { 5.5, 7.5 }, Reals(w, 0));
        Assert.Equal(new double[] { 0.5, 2.5 }, Reals(Numbered(4, 1).ReduceByAverage(1, 0), 0));
        // With factor 1 in x only, every other column is kept, so row 1 reads 10, 12.
        w = Numbered(5, 2).ReduceByThinning(1, 0);
        Assert.Equal(new double[] { 10, 12 }, Reals(w, 1));
        Assert.Equal((2, 1), (Numbered(4, 3).ReduceByThinning(1).Nx, Numbered(2, 3).ReduceByThinning().Ny));
        Assert.Throws<InvalidOperationException>(() => Numbered(2, 2).Embed(-1));
    }
}
