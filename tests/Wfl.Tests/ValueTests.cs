/*
 * Unit tests for the Wfl value types: Global.Malloc/Free memory, Complex arithmetic and polar
 * setters, Phase conversion, StopWatch timing, WFL_RECT fields and error-code texts. Parallel test
 * runs are turned off for the whole assembly.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Wfl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ValueTests
{
    [Fact]
    public void MallocGivesWritableMemoryAndObjectsFreeTheirBlocks()
    {
        IntPtr p = Global.Malloc(64);
        // Offset 56 holds the last 8 bytes of the 64-byte block, so the full requested size must
        // be writable.
        Marshal.WriteInt64(p, 56, 42);
        Assert.Equal(42, Marshal.ReadInt64(p, 56));
        Global.Free(p);
        using (new InterpolFunc()) { }
        var c = new Complex(1f, 2f);
        c.Dispose();
        // A second Dispose on the same object must not throw.
        c.Dispose();
    }

    [Fact]
    public void ComplexPartsAndPolarSetters()
    {
        var c = new Complex(3f, 4f);
        Assert.Equal(5, c.Amplitude, 6);
        Assert.Equal(25, c.Intensity, 4);
        Assert.Equal(Math.Atan2(4, 3), c.Phase, 6);
        // The phase stays atan2(4,3), so amplitude 10 gives real 10·0.6 = 6 and imaginary 10·0.8 =
        // 8.
        c.Amplitude = 10;
        Assert.Equal(6, c.Real, 5);
        Assert.Equal(8, c.Imag, 5);
        // Intensity 4 means amplitude 2, so real becomes 2·0.6 = 1.2.
        c.Intensity = 4;
        Assert.Equal(1.2, c.Real, 5);
        // Amplitude 2 at phase π/2 gives (0, 2).
        c.Phase = Math.PI / 2;
        Assert.Equal(0, c.Real, 5);
        Assert.Equal(2, c.Imag, 5);
        var z = new Complex();
        Assert.Equal(0, z.Real);
        z.Comp(7f, -1f);
        Assert.Equal(-1, z.Imag);
    }

    [Fact]
    public void ComplexOperatorsWorkInPlaceOnTheLeftOperand()
    {
        var a = new Complex(1f, 2f);
        var b = new Complex(3f, -1f);
        // Addition returns the left operand itself, now changed to (4, 1).
        Assert.Same(a, a + b);
        Assert.True(a == new Complex(4f, 1f));
        a = a - b;
        Assert.True(a == new Complex(1f, 2f));
        // (1+2i)(3−i) = 3 − i + 6i + 2 = 5+5i.
        a = a * b;
        Assert.True(a == new Complex(5f, 5f));
        // (5+5i)(3+i)/10 = (10+20i)/10, so dividing brings back 1+2i.
        a = a / b;
        Assert.Equal(1, a.Real, 5);
        Assert.Equal(2, a.Imag, 5);
        a = a * 2.0;
        Assert.Equal(2, a.Real, 5);
        // After ·2 the value is (2, 4), so /4 gives (0.5, 1).
        a = a / 4.0;
        Assert.Equal(1, a.Imag, 5);
        Assert.True(a != b);
        Assert.True(a != null && !(null == a));
        // As the right operand, b is never changed.
        Assert.Equal(3, b.Real);
    }

    [Fact]
    public void PhaseConvertsToItsValue()
    {
        Assert.Equal(1.25, (double)new Phase(1.25));
        Assert.Equal(0.5, (double)new Phase(0.5f));
        Assert.Equal(0, (double)new Phase());
    }

    [Fact]
    public void StopWatchCountsOnlyRunningTime()
    {
        var w = new StopWatch();
        w.Start();
        Thread.Sleep(30);
        double lap = w.LapTime();
        Thread.Sleep(30);
        w.Stop();
        double total = w.Read();
        Assert.InRange(lap, 0.025, 1);
        Assert.InRange(total, 0.055, 1);
        // The second lap spans at least the time from the first lap to Stop.
        Assert.True(w.LapTime() >= total - lap);
        Thread.Sleep(20);
        // A stopped watch keeps the same reading.
        Assert.Equal(total, w.Read());
        w.Reset();
        Assert.Equal(0, w.Read());
        w.Dispose();
    }

    [Fact]
    public void RectKeepsItsSides()
    {
        var r = new WFL_RECT(1, 9, 7, 2);
        Assert.Equal((1, 9, 7, 2), (r.left, r.top, r.right, r.bottom));
        r.Dispose();
    }

    [Fact]
    public void EveryErrorCodeHasItsOwnText()
    {
        var texts = new System.Collections.Generic.HashSet<string>();
        foreach (ErrorCode code in Enum.GetValues(typeof(ErrorCode)))
        {
            // HashSet.Add returns false for a repeated text, so a duplicate fails the test.
            Assert.True(texts.Add(Global.GetErrorString(code)));
        }
    }
}
