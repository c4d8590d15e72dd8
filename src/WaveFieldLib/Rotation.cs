using System;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Propagation to tilted planes: the angular spectrum seen in rotated coordinates.

internal partial class Module1
{
    /// <summary>
    /// The spectrum of this field on the plane whose coordinates are crmat times those of the
    /// spectrum's plane: for each destination frequency (u', v') plus the carrier c, w' from
    /// u'^2 + v'^2 + w'^2 = 1/lambda^2, the source spectrum interpolated at transpose(crmat)
    /// (u', v', w'); zero where evanescent or outside, times the Jacobian when asked.
    /// </summary>
    static unsafe void RotateSpectrum(WaveField* w, WaveField* spectrum, RMatrix* crmat, SFrequency* c, Interpol ip, bool jacobian)
    {
        FieldParamLayout* s = P(spectrum);
        double* r = Elements(crmat);
        double k2 = 1 / (s->wavelength * s->wavelength), cu = c == null ? 0 : c->u, cv = c == null ? 0 : c->v;
        var result = NewField(s->nx, s->ny, s);
        Fill(result, (u1, v1, f) =>
        {
            u1 += cu;
            v1 += cv;
            double w2 = k2 - u1 * u1 - v1 * v1;
            if (w2 <= 0)
            {
                return 0;
            }
            double w1 = Math.Sqrt(w2), u = r[0] * u1 + r[3] * v1 + r[6] * w1, v = r[1] * u1 + r[4] * v1 + r[7] * w1;
            double fi = u / s->px + s->nx / 2, fj = v / s->py + s->ny / 2;
            if (fi < -0.5 || fi > s->nx - 0.5 || fj < -0.5 || fj > s->ny - 0.5)
            {
                return 0;
            }
            NComplex value = Interpolate(spectrum, fi, fj, ip);
            return jacobian ? value * Math.Abs((r[0] - r[6] * u1 / w1) * (r[4] - r[7] * v1 / w1) - (r[3] - r[6] * v1 / w1) * (r[1] - r[7] * u1 / w1)) : value;
        });
        Vector n = s->plane.normal;
        P(result)->plane.normal = Vec(r[0] * n.x + r[3] * n.y + r[6] * n.z, r[1] * n.x + r[4] * n.y + r[7] * n.z, r[2] * n.x + r[5] * n.y + r[8] * n.z);
        Deliver(w, result, false);
    }

    /// <summary>A complex-form copy of source to work on.</summary>
    static unsafe WaveField* Copy(WaveField* source)
    {
        vt(source);
        var copy = NewField(P(source)->nx, P(source)->ny, P(source));
        ys(copy, source);
        return copy;
    }

    /// <summary>Rotate: the source's field, from real space to real space.</summary>
    internal static unsafe void vy(WaveField* w, WaveField* source, RMatrix* crmat, SFrequency* c, Interpol ip, bool jacobian)
    {
        var spectrum = Copy(source);
        uo(spectrum, -1);
        RotateSpectrum(w, spectrum, crmat, c, ip, jacobian);
        FreeField(spectrum);
        uo(w, 1);
    }

    /// <summary>RotateFs: the same from spectrum to spectrum.</summary>
    internal static unsafe void vx(WaveField* w, WaveField* source, RMatrix* crmat, SFrequency* c, Interpol ip, bool jacobian)
    {
        var spectrum = Copy(source);
        RotateSpectrum(w, spectrum, crmat, c, ip, jacobian);
        FreeField(spectrum);
    }
}
