/*
 * Checks the geometry wrappers: vector arithmetic and equality within a tolerance, distances and
 * incidence against lines and planes, the borrowed origin and normal of a plane, the fixed length
 * 1/λ of a spatial frequency, and rotation between nearly opposite directions.
 */
using System;
using Wfl;
using Xunit;

public class GeometryTests
{
    [Fact]
    public void VectorArithmeticAndLength()
    {
        var v = new Vector(3, 4, 12);
        Assert.Equal(13, v.Length);
        Assert.Equal(169, v.GetSquare());
        Assert.Equal(169, v.SqureLength);
        // The * operator is the dot product, 3 + 8 + 36 = 47.
        Assert.Equal(3 * 1 + 4 * 2 + 12 * 3, v * new Vector(1, 2, 3));
        v.Length = 26;
        // Setting Length rescales the vector and keeps its direction; going from 13 to 26 doubles
        // each component.
        Assert.Equal("(6, 8, 24)", v.ToString());
        Assert.Same(v, v.Normalize());
        Assert.Equal(1, v.Length, 12);
        v.Z = 0;
        v.X = 0;
        v.Y = 0;
        Assert.True(v.IsEmpty());
        Assert.False(new Point(0, 0, 1e-300).IsEmpty());
        v.Dispose();
    }

    [Fact]
    public void EqualityHoldsWithinPositionTolerance()
    {
        var a = new Vector(1, 2, 3);
        Assert.True(a == new Vector(1, 2, 3 + 0.5e-12));
        // A 2e-12 difference exceeds the default PositionTolerance of 1e-12, and a 0.5e-12
        // difference does not.
        Assert.True(a != new Vector(1, 2, 3 + 2e-12));
        Assert.True(a != null && !(null == a));
        Global.PositionTolerance = 1e-6;
        Assert.True(a == new Vector(1, 2, 3 + 2e-12));
        Global.PositionTolerance = 1e-12;
    }

    [Fact]
    public void DistancesToPointLineAndPlane()
    {
        var p = new Point(1, 2, 5);
        var line = new Line(new Point(1, 0, 0), new Vector(0, 2, 0));
        var plane = new Plane(new Vector(0, 0, 2), new Vector(0, 0, -3));
        Assert.Equal(5, p.GetDistance(new Point(1, 2, 0)));
        Assert.Equal(5, p.GetDistance(line));
        // The distance to the plane through z = 2 is |5 − 2| = 3; the normal's length and sign do
        // not change it.
        Assert.Equal(3, p.GetDistance(plane));
        Assert.False(p.IsInline(line));
        Assert.True(new Point(1, -7, 0).IsInline(line));
        Assert.False(p.IsInplane(plane));
        Assert.True(new Point(9, -7, 2).IsInplane(plane));
        line.Dispose();
        plane.Dispose();
    }

    [Fact]
    public void PlaneOriginAndNormalBorrowThePlane()
    {
        var plane = new Plane(new Vector(0, 0, 0), new Vector(0, 0, 1));
        plane.Origin.Z = 2;
        plane.Normal.X = 1;
        Assert.Equal(2, plane.Origin.Z);
        // After the writes the plane has origin (0,0,2) and normal (1,0,1), and (5,0,−3) satisfies
        // 5·1 + (−3 − 2)·1 = 0.
        Assert.True(new Point(5, 0, -3).IsInplane(plane));
        plane.Dispose();
    }

    [Fact]
    public void SpatialFrequencyKeepsItsLengthOneOverWavelength()
    {
        var f = new SFrequency(3e5, 4e5, 1e-6);
        Assert.Equal((3e5, 4e5), (f.X, f.Y));
        Assert.Equal(1e6, f.Length, 3);
        f.U = 6e5;
        Assert.Equal(6e5, f.X);
        // Changing U keeps the length 1/λ = 1e6, so Z is recomputed from the other components.
        Assert.Equal(Math.Sqrt(1e12 - 36e10 - 16e10), f.Z, 3);
        f.Dispose();
    }

    [Fact]
    public void NearlyOppositeDirectionsGiveARotationOfSourceOntoDest()
    {
        foreach (double t in new[] { 1.5e-6, 1e-5, 1e-7, 1e-9 })
        {
            var turned = FieldTests.Field(4, 4).Rotate(FieldTests.Field(4, 4), new RMatrix(new Vector(0, 0, 2), new Vector(t, 0, -1)));
            double length = Math.Sqrt(1 + t * t);
            // The rotated normal must match the unit destination direction (t, 0, −1)/√(1+t²)
            // within 1e-8, even for t = 1e-9.
            Assert.InRange(Math.Abs(turned.Normal.X - t / length) + Math.Abs(turned.Normal.Y) + Math.Abs(turned.Normal.Z + 1 / length), 0, 1e-8);
        }
    }
}
