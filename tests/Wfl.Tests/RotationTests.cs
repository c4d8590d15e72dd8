/*
 * Tests Rotate and RotateFs, which resample a source field onto a plane turned by an RMatrix,
 * optionally after taking out a carrier frequency. Two fields with known rotated forms are used. A
 * tilted plane wave must come out flat when the turn matches its tilt, and an off-centre Gaussian
 * blob must come back after a rotation and its inverse. Difference measures the result against the
 * source relative to the source's energy.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;

public class RotationTests
{
    const int N = 32;
    /// <summary>
    /// Sin = 4/32 = 0.125, a plane wave with four periods across the 32-sample grid at wavelength
    /// 1e-6; Tilt is the angle of that direction.
    /// </summary>
    static readonly double Sin = 4 * 1e-6 / (N * 1e-6);
    static readonly double Tilt = Math.Asin(Sin);

    static WaveField TiltedWave()
    {
        var w = Field(N, N);
        w.Wavelength = 1e-6;
        return w.SetPlaneWave(Sin, 0, new Phase(0.3));
    }

    static WaveField Blob()
    {
        var w = Field(N, N).SetGaussian(3e-6).ShiftZeroFill(3e-6, -2e-6);
        w.Wavelength = 1e-6;
        return w;
    }

    static SFrequency NoCarrier => new SFrequency(0, 0, 1e-6);

    /// <summary>
    /// The result is the square sum of a − b divided by that of b, so 0 means equal and 0.5 means
    /// an error of half b's energy.
    /// </summary>
    static double Difference(WaveField a, WaveField b) => (a.CopyParamAll(a).CopyData(a) - b).GetSquareSumWhole() / b.GetSquareSumWhole();

    static void AssertFlat(WaveField w, double amplitude)
    {
        // Flat means zero amplitude variance, the given mean amplitude, and equal real parts at
        // two distant samples, so the phase is constant too.
        Assert.Equal(0, w.GetAmplitudeVariance(), 8);
        Assert.Equal(amplitude, w.GetAmplitudeAverage(), 5);
        Assert.Equal(w.GetReal(3, 7), w.GetReal(29, 20), 5);
    }

    [Fact]
    public void TheIdentityAndParallelVectorsReturnTheField()
    {
        var source = Blob();
        Assert.InRange(Difference(Field(4, 4).Rotate(source, new RMatrix()), source), 0, 1e-10);
        var v = new Vector(1, 2, 3);
        // (2, 4, 6) is parallel to (1, 2, 3), so the matrix built from them is the identity.
        var w = Field(4, 4).Rotate(source, new RMatrix(v, new Vector(2, 4, 6)), NoCarrier, Interpol.Bilinear);
        Assert.InRange(Difference(w, source), 0, 1e-10);
        Assert.Equal((N, source.Px, source.Wavelength), (w.Nx, w.Px, w.Wavelength));
    }

    [Fact]
    public void ATiltedPlaneWaveSeenOnAPlaneTurnedByItsAngleIsFlat()
    {
        var w = Field(4, 4).Rotate(TiltedWave(), RMatrix.CRotationY(Tilt), NoCarrier, Interpol.NearestNeighbor);
        AssertFlat(w, 1);
        // This matrix turns the z axis onto the wave direction (Sin, 0, cos Tilt), which cancels
        // the tilt just as CRotationY(Tilt) does.
        var turned = new RMatrix(new Vector(0, 0, 1), new Vector(Sin, 0, Math.Cos(Tilt)));
        AssertFlat(Field(4, 4).Rotate(TiltedWave(), turned, NoCarrier, Interpol.NearestNeighbor), 1);
        Assert.Equal(Sin, w.Normal.X, 12);
    }

    [Fact]
    public void TheCarrierTakesOutAKnownTilt()
    {
        // A carrier of Sin/λ cycles per metre removes the tilt without a rotation. In Fourier
        // space all the energy then falls on the centre sample, with amplitude N·N = 1024, the
        // unscaled sum of 1024 unit samples.
        var carrier = new SFrequency(Sin / 1e-6, 0, 1e-6);
        AssertFlat(Field(4, 4).Rotate(TiltedWave(), new RMatrix(), carrier), 1);
        var spectrum = TiltedWave().Fft(-1);
        var w = Field(4, 4).RotateFs(spectrum, new RMatrix(), carrier);
        Assert.True(w.IsFourierSpace);
        Assert.Equal(N * N, w.GetAmplitude(N / 2, N / 2), 2);
    }

    [Fact]
    public void TheJacobianScalesTheAmplitude()
    {
        // The last argument applies the Jacobian, which scales the flat amplitude by cos(Tilt) ≈
        // 0.992. The Fourier-space path, transformed back, must match it.
        var w = Field(4, 4).Rotate(TiltedWave(), RMatrix.RotationY(-Tilt), NoCarrier, Interpol.NearestNeighbor, true);
        AssertFlat(w, Math.Cos(Tilt));
        var fs = Field(4, 4).RotateFs(TiltedWave().Fft(-1), RMatrix.RotationY(-Tilt), NoCarrier, Interpol.NearestNeighbor, true).Fft(1);
        Assert.InRange(Difference(fs, w), 0, 1e-10);
    }

    [Fact]
    public void RotationThenItsCounterRotationReturnsTheField()
    {
        var source = Blob();
        var there = Field(4, 4).Rotate(source, RMatrix.RotationX(0.1));
        // The lower bound of 1e-3 makes sure the 0.1 rotation really changes the blob, so the
        // return check that follows is not trivial.
        Assert.InRange(Difference(there, source), 1e-3, 10);
        var back = Field(4, 4).Rotate(there, RMatrix.CRotationX(0.1));
        Assert.InRange(Difference(back, source), 0, 1e-3);
        var z = Field(4, 4).Rotate(Field(4, 4).Rotate(source, RMatrix.RotationZ(0.3)), RMatrix.RotationZ(-0.3), NoCarrier, Interpol.Bicubic);
        Assert.InRange(Difference(z, source), 0, 1e-3);
    }

    [Fact]
    public void OppositeVectorsGiveAHalfTurn()
    {
        var source = Blob();
        // Opposite vectors give a half turn, which keeps the energy and moves the blob far enough
        // to differ by at least half. Applying it twice returns the field.
        var half = new RMatrix(new Vector(0, 0, 1), new Vector(0, 0, -2));
        var once = Field(4, 4).Rotate(source, half);
        Assert.InRange(Difference(once, source), 0.5, 4);
        Assert.Equal(source.GetSquareSumWhole(), once.GetSquareSumWhole(), 4);
        Assert.InRange(Difference(Field(4, 4).Rotate(once, half), source), 0, 1e-6);
    }
}
