using System;
using WaveFieldLib;

// Placeholders of the routines later issues own; each issue replaces its block.

internal partial class Module1
{
    // issue 8 Patterns and drawing
    internal static unsafe void us(WaveFieldLib.WaveField* w, double r, double n, double a) => throw new NotImplementedException();
    internal static unsafe void ur(WaveFieldLib.WaveField* w, double rx, double ry, double nx, double ny, double a) => throw new NotImplementedException();
    internal static unsafe void uq(WaveFieldLib.WaveField* w, double ra, double rb, double n, double a) => throw new NotImplementedException();
    internal static unsafe void up(WaveFieldLib.WaveField* w, double wx, double wy, double a) => throw new NotImplementedException();
    internal static unsafe void uu(WaveFieldLib.WaveField* w, double cosA, double cosB, WaveFieldLib.Phase phs) => throw new NotImplementedException();
    internal static unsafe void ut(WaveFieldLib.WaveField* w, double cosA, double cosB, WaveFieldLib.Phase phs) => throw new NotImplementedException();
    internal static unsafe void vd(WaveFieldLib.WaveField* w, double f) => throw new NotImplementedException();
    internal static unsafe void vc(WaveFieldLib.WaveField* w, double f) => throw new NotImplementedException();
    internal static unsafe void ve(WaveFieldLib.WaveField* w, int m) => throw new NotImplementedException();
    internal static unsafe void vf(WaveFieldLib.WaveField* w, int m) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.SphericalWaveDescriptor* oh(WaveFieldLib.SphericalWaveDescriptor* d, double wavelength, double px, double py, WaveFieldLib.Vector* reference) => throw new NotImplementedException();
    internal static unsafe bool ml(WaveFieldLib.SphericalWaveDescriptor* a, WaveFieldLib.SphericalWaveDescriptor* b) => throw new NotImplementedException();
    internal static unsafe void sc(WaveFieldLib.SphericalWaveDescriptor* d) => throw new NotImplementedException();
    internal static unsafe void ux(WaveFieldLib.WaveField* w, WaveFieldLib.SphericalWaveDescriptor* d, double x, double y, double z, double a, double phase, WindowFunc window) => throw new NotImplementedException();
    internal static unsafe WaveFieldLib.PointArray* ConstructPointArray(WaveFieldLib.PointArray* pa, int count) => throw new NotImplementedException();
    internal static unsafe void SetPointArrayElement(WaveFieldLib.PointArray* pa, int i, WaveFieldLib.Vector* p) => throw new NotImplementedException();
    internal static unsafe void DestroyPointArray(WaveFieldLib.PointArray* pa) => throw new NotImplementedException();
    internal static unsafe void tc(WaveFieldLib.WaveField* w, int x1, int y1, int x2, int y2, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void ta(WaveFieldLib.WaveField* w, int x, int y, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sz(WaveFieldLib.WaveField* w, WaveFieldLib.PointArray* pa, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sy(WaveFieldLib.WaveField* w, WaveFieldLib.PointArray* pa, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sy(WaveFieldLib.WaveField* w, int x1, int y1, int x2, int y2, int x3, int y3, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sx(WaveFieldLib.WaveField* w, WaveFieldLib.PointArray* pa, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sw(WaveFieldLib.WaveField* w, WaveFieldLib.PointArray* pa, WaveFieldLib.Complex* v) => throw new NotImplementedException();
    internal static unsafe void sv(WaveFieldLib.WaveField* w, WaveFieldLib.PointArray* pa, WaveFieldLib.Complex* v) => throw new NotImplementedException();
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
