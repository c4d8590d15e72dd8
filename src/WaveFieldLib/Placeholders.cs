using System;
using WaveFieldLib;

// Placeholders of the routines later issues own; each issue replaces its block.

internal partial class Module1
{
    // issue 10 Shifted propagation
    internal static unsafe void ua(WaveFieldLib.WaveField* w, WaveFieldLib.Vector* destOrigin, double destPx, double destPy) => throw new NotImplementedException();
    internal static unsafe void ua(WaveFieldLib.WaveField* w, WaveFieldLib.Vector* destOrigin, double destPx, double destPy, WaveFieldLib.ShiftedFresnelPropDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void ua(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe void ua(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.ShiftedFresnelPropDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void tw(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe void tv(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.ShiftedFresnelPropDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void tu(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.ShiftedFresnelPropDescriptor* ConstructShiftedFresnelPropDescriptor(WaveFieldLib.ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.ShiftedFresnelPropDescriptor* ConstructShiftedFresnelPropDescriptor(WaveFieldLib.ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy, double sourcePx, double sourcePy, double wavelength, int nx, int ny) => throw new NotImplementedException();
    internal static unsafe bool rz(WaveFieldLib.ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe bool rz(WaveFieldLib.ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy, double sourcePx, double sourcePy, double wavelength, int nx, int ny) => throw new NotImplementedException();
    internal static unsafe bool og(WaveFieldLib.ShiftedFresnelPropDescriptor* a, WaveFieldLib.ShiftedFresnelPropDescriptor* b) => throw new NotImplementedException();
    internal static unsafe void ry(WaveFieldLib.ShiftedFresnelPropDescriptor* d) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.CtShiftedFresnelPropDescriptor* hp(WaveFieldLib.CtShiftedFresnelPropDescriptor* d, double distance, FieldParam* source) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.CtShiftedFresnelPropDescriptor* hp(WaveFieldLib.CtShiftedFresnelPropDescriptor* d, double distance, int nx, int ny, double px, double py, double wavelength) => throw new NotImplementedException();
    internal static unsafe bool ho(WaveFieldLib.CtShiftedFresnelPropDescriptor* d, double distance, FieldParam* source) => throw new NotImplementedException();
    internal static unsafe bool ho(WaveFieldLib.CtShiftedFresnelPropDescriptor* d, double distance, int nx, int ny, double px, double py, double wavelength) => throw new NotImplementedException();
    internal static unsafe void hn(WaveFieldLib.CtShiftedFresnelPropDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void uh(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, int precision) => throw new NotImplementedException();
    internal static unsafe void ug(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, int precision) => throw new NotImplementedException();
    internal static unsafe void uf(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    internal static unsafe void ue(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source) => throw new NotImplementedException();
    // issue 11 Rotation
    internal static unsafe void vy(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.RMatrix* crmat, WaveFieldLib.SFrequency* c, Interpol ip, bool jacobian) => throw new NotImplementedException();
    internal static unsafe void vx(WaveFieldLib.WaveField* w, WaveFieldLib.WaveField* source, WaveFieldLib.RMatrix* crmat, WaveFieldLib.SFrequency* c, Interpol ip, bool jacobian) => throw new NotImplementedException();
}
