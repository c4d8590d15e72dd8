using System;
using WaveFieldLib;

// Placeholders of the routines later issues own; each issue replaces its block.

internal partial class Module1
{
    // issue 11 Rotation
    internal static unsafe void vy(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.RMatrix* crmat, WaveFieldLib.SFrequency* c, Interpol ip, bool jacobian) => throw new NotImplementedException();
    internal static unsafe void vx(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.RMatrix* crmat, WaveFieldLib.SFrequency* c, Interpol ip, bool jacobian) => throw new NotImplementedException();
}
