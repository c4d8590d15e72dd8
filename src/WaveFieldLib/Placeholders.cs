using System;
using WaveFieldLib;

// Placeholders of the routines later issues own; each issue replaces its block.

internal partial class Module1
{
    // issue 9 Transforms
    internal static unsafe void uo(WaveFieldLib.WaveField* w, int s) => throw new NotImplementedException();
    internal static unsafe void un(WaveFieldLib.WaveField* w, int s) => throw new NotImplementedException();
    internal static unsafe void um(WaveFieldLib.WaveField* w) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.WaveField* ScaledFft(WaveFieldLib.WaveField* w, double sx, double sy) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.ScaledFftDescriptor* rx(WaveFieldLib.ScaledFftDescriptor* d, WaveFieldLib.WaveField* reference, double s0, double t0) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.ScaledFftDescriptor* rx(WaveFieldLib.ScaledFftDescriptor* d, int nx, int ny, double s0, double t0) => throw new NotImplementedException();
    internal static unsafe bool rw(WaveFieldLib.ScaledFftDescriptor* d, int nx, int ny, double s0, double t0) => throw new NotImplementedException();
    internal static unsafe bool mk(WaveFieldLib.ScaledFftDescriptor* a, WaveFieldLib.ScaledFftDescriptor* b) => throw new NotImplementedException();
    internal static unsafe void rv(WaveFieldLib.ScaledFftDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void uk(WaveFieldLib.WaveField* w, double d) => throw new NotImplementedException();
    internal static unsafe void uj(WaveFieldLib.WaveField* w, double d) => throw new NotImplementedException();
    internal static unsafe void ui(WaveFieldLib.WaveField* w, double d) => throw new NotImplementedException();
    internal static unsafe void ud(WaveFieldLib.WaveField* w, double d) => throw new NotImplementedException();
    internal static unsafe void uc(WaveFieldLib.WaveField* w, double f) => throw new NotImplementedException();
    internal static unsafe void ub(WaveFieldLib.WaveField* w, double f) => throw new NotImplementedException();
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
