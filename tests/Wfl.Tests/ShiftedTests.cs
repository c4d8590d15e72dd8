/*
 * Tests the shifted Fresnel and shifted angular-spectrum propagations, which fill a destination
 * grid whose origin, pitch and size may differ from the source's. Direct evaluates the Fresnel sum
 * sample by sample as a reference, and AssertDirect compares three destination samples with it.
 * Other tests compare against the unshifted FresnelProp and AsmProp, check that the Add forms
 * accumulate, and check that a descriptor is accepted only by a call with matching parameters.
 */
using System;
using Wfl;
using Xunit;
using static FieldTests;
using C = System.Numerics.Complex;

public class ShiftedTests
{
    const double Lambda = 1e-6;

    static WaveField Source(int n)
    {
        var w = Field(n, n);
        w.Wavelength = Lambda;
        // An imaginary 0.5 just right of the centre makes the source asymmetric, so a mirrored or
        // wrongly signed shift would show.
        w.SetGaussian(2e-6).SetImag(n / 2 + 1, n / 2, 0.5);
        return w;
    }

    /// <summary>The Fresnel sum of source at the absolute point (x, y, z).</summary>
    static C Direct(WaveField s, double x, double y, double z)
    {
        // d is the distance from the source plane; each source sample adds its value times exp(iπ
        // r²/(λ d)), where r is its lateral distance to (x, y).
        double d = z - s.Origin.Z;
        C sum = 0;
        for (int j = 0; j < s.Ny; j++)
            for (int i = 0; i < s.Nx; i++)
            {
                double r2 = Math.Pow(x - s.XCoordinate(i), 2) + Math.Pow(y - s.YCoordinate(j), 2);
                sum += new C(s.GetReal(i, j), s.GetImag(i, j)) * C.FromPolarCoordinates(1, Math.PI * r2 / (Lambda * d));
            }
        // The factor is the pixel area over λ d, with phase 2π d/λ − π/2, which is the Fresnel
        // prefactor exp(ikd)/(iλd), since 1/i = exp(−iπ/2).
        return sum * C.FromPolarCoordinates(s.Px * s.Py / (Lambda * d), 2 * Math.PI * d / Lambda - Math.PI / 2);
    }

    static void AssertDirect(WaveField result, WaveField source)
    {
        foreach (var (i, j) in new[] { (0, 0), (3, 1), (result.Nx - 1, 2) })
        {
            C e = Direct(source, result.XCoordinate(i), result.YCoordinate(j), result.Origin.Z);
            // The tolerance is relative (1e-4), plus an absolute 1e-3 so that samples near zero
            // amplitude do not fail on rounding.
            Assert.InRange((new C(result.GetReal(i, j), result.GetImag(i, j)) - e).Magnitude, 0, 1e-4 * e.Magnitude + 1e-3);
        }
    }

    [Fact]
    public void ShiftedFresnelEqualsTheDirectSumAtItsSamples()
    {
        var source = Source(8);
        var w = source.CopyParamAll(source).CopyData(source);
        w.ShiftedFresnelProp(new Vector(5e-6, -3e-6, 40e-6), 1.5e-6, 0.5e-6);
        Assert.Equal((5e-6, 1.5e-6, 0.5e-6), (w.Origin.X, w.Px, w.Py));
        AssertDirect(w, source);
        // This form reads the destination geometry from the field itself: pitch 2e-6, origin y
        // 4e-6 and a negative z, so it propagates backward by 30e-6.
        var into = Field(8, 8);
        into.Px = 2e-6;
        into.Origin.Y = 4e-6;
        into.Origin.Z = -30e-6;
        into.ShiftedFresnelProp(source);
        AssertDirect(into, source);
    }

    [Fact]
    public void ZeroShiftEqualsTheUnshiftedPropagation()
    {
        var w = Source(16);
        var fresnel = w.CopyParamAll(w).CopyData(w).FresnelProp(50e-6);
        // With no lateral shift and FresnelProp's own pitches, the shifted method must agree with
        // the plain one to 1e-9 relative error.
        w.ShiftedFresnelProp(new Vector(0, 0, 50e-6), fresnel.Px, fresnel.Py);
        Assert.InRange((fresnel - w).GetSquareSumWhole() / w.GetSquareSumWhole(), 0, 1e-9);
        var big = Field(64, 64).SetGaussian(2e-6);
        big.Wavelength = Lambda;
        var asm = big.CopyParamAll(big).CopyData(big).AsmProp(10e-6);
        var shifted = big.CopyParamAll(big);
        shifted.Origin.Z = 10e-6;
        shifted.ShiftedAsmProp(big);
        Assert.InRange((asm - shifted).GetSquareSumWhole() / big.GetSquareSumWhole(), 0, 1e-8);
    }

    [Fact]
    public void ShiftedAsmMovesTheFieldWithItsOrigin()
    {
        var source = Source(32);
        var near = source.CopyParamAll(source);
        near.Origin.X = 4e-6;
        // A distance of 1e-9 is almost no propagation, so the result is the source moved by the
        // origin's 4e-6, four samples: destination index 16 reads source index 20.
        near.Origin.Z = 1e-9;
        near.ShiftedAsmProp(source, 2);
        Assert.Equal(source.GetReal(20, 16), near.GetReal(16, 16), 4);
        var small = Field(8, 8);
        small.Origin.X = 4e-6;
        // The Ex forms keep the 8×8 size. Index 4 is the centre, at x = 4e-6, which is source
        // index 20. Propagating and then adding gives twice that sample.
        small.ShiftedAsmPropEx(source).ShiftedAsmPropAddEx(source);
        Assert.Equal((8, 2 * source.GetReal(20, 16)), (small.Nx, small.GetReal(4, 4)), new Near());
        // near already holds one copy, so two adds make three; index 17 at the shifted origin
        // reads source index 21.
        near.ShiftedAsmPropAdd(source, 2).ShiftedAsmPropAdd(source);
        Assert.Equal(3 * source.GetReal(21, 17), near.GetReal(17, 17), 4);
    }

    [Fact]
    public void AddAccumulatesAndExTakesOtherCounts()
    {
        var source = Source(8);
        var once = Field(8, 8);
        once.Origin.Z = 40e-6;
        var twice = once.CopyParamAll(once);
        // One descriptor, built for distance 40e-6 and pitch 1e-6 from the source, is reused by
        // all three calls.
        var sfpd = new ShiftedFresnelPropDescriptor(40e-6, 1e-6, 1e-6, source);
        once.ShiftedFresnelProp(source, sfpd);
        twice.ShiftedFresnelPropAdd(source, sfpd).ShiftedFresnelPropAdd(source, sfpd);
        Assert.InRange((twice - once - once).GetSquareSumWhole(), 0, 1e-12 * once.GetSquareSumWhole());
        var few = Field(5, 3);
        few.Origin.Z = 40e-6;
        few.ShiftedFresnelPropEx(source);
        AssertDirect(few, source);
        var sum = few.CopyParamAll(few).ShiftedFresnelPropAddEx(source).ShiftedFresnelPropAddEx(source);
        Assert.InRange((sum - few - few).GetSquareSumWhole(), 0, 1e-12 * few.GetSquareSumWhole());
    }

    [Fact]
    public void DescriptorsMustFitThePropagation()
    {
        var source = Source(8);
        var a = new ShiftedFresnelPropDescriptor(40e-6, 1e-6, 2e-6, source);
        // The explicit constructor takes the distance, destination pitches, source pitches,
        // wavelength and size; it equals the descriptor built from the source field.
        var b = new ShiftedFresnelPropDescriptor(40e-6, 1e-6, 2e-6, 1e-6, 1e-6, Lambda, 8, 8);
        Assert.True(a == b && a.IsCompatibleWith(40e-6, 1e-6, 2e-6, source));
        Assert.True(a != new ShiftedFresnelPropDescriptor(41e-6, 1e-6, 2e-6, source));
        Assert.True(a != null && !(null == b));
        Assert.False(b.IsCompatibleWith(40e-6, 1e-6, 2e-6, 1e-6, 1e-6, Lambda, 8, 4));
        var w = source.CopyParamAll(source).CopyData(source);
        // The descriptor was built for a y pitch of 2e-6, so a call with 1e-6 throws and leaves
        // Origin.Z at 0; the matching call moves it to 40e-6.
        Assert.Throws<InvalidOperationException>(() => w.ShiftedFresnelProp(new Vector(0, 0, 40e-6), 1e-6, 1e-6, a));
        Assert.Equal(0, w.Origin.Z);
        w.ShiftedFresnelProp(new Vector(0, 0, 40e-6), 1e-6, 2e-6, a);
        Assert.Equal(40e-6, w.Origin.Z);
        var ct = new CtShiftedFresnelPropDescriptor(40e-6, source);
        Assert.True(ct.IsCompatibleWith(40e-6, 8, 8, 1e-6, 1e-6, Lambda));
        Assert.False(new CtShiftedFresnelPropDescriptor(40e-6, 8, 8, 1e-6, 1e-6, 2 * Lambda).IsCompatibleWith(40e-6, source));
        string invalidSize = Global.GetErrorString(ErrorCode.InvalidSize);
        // A zero or negative size throws InvalidOperationException with the InvalidSize message,
        // for both descriptor kinds.
        Assert.Equal(invalidSize, Assert.Throws<InvalidOperationException>(() => new ShiftedFresnelPropDescriptor(1e-4, 1e-6, 1e-6, 1e-6, 1e-6, Lambda, 0, 16)).Message);
        Assert.Equal(invalidSize, Assert.Throws<InvalidOperationException>(() => new CtShiftedFresnelPropDescriptor(1e-4, 16, -2, 1e-6, 1e-6, Lambda)).Message);
        ct.Dispose();
        a.Dispose();
    }

    class Near : System.Collections.Generic.IEqualityComparer<(double, double)>
    {
        /// <summary>
        /// Tuples match when their summed absolute difference is under 1e-4. The constant hash puts
        /// every tuple in one bucket, so Equals alone decides.
        /// </summary>
        public bool Equals((double, double) a, (double, double) b) => Math.Abs(a.Item1 - b.Item1) + Math.Abs(a.Item2 - b.Item2) < 1e-4;
        public int GetHashCode((double, double) a) => 0;
    }
}
