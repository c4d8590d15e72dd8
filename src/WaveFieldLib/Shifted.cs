/*
 * Propagates a field onto a plane with its own origin, pitches and counts, by a shifted Fresnel
 * transform or by a band-limited shifted angular spectrum. Both paths run through Propagated,
 * which centres the source in a larger temporary field, lets a callback transform that field in
 * place, and crops its centre into a new field on the destination grid. Deliver then either
 * replaces the target with that field or adds it to the target. Shifted Fresnel uses a scaled FFT
 * descriptor. It is either built per call and freed at once, or supplied by the caller, and rz
 * must then find it compatible with the distance, pitches, wavelength and counts. The angular
 * spectrum works on a grid 2 * precision times the larger field.
 */
using System;
using WaveFieldLib;
using NComplex = System.Numerics.Complex;

// Propagation to shifted planes: shifted Fresnel (scaled FFTs) and shifted angular spectrum.

internal partial class Module1
{
    /// <summary>A working field of nx x ny zeroed samples; FreeField releases it.</summary>
    internal static unsafe WaveField* NewField(int nx, int ny, FieldParamLayout* like)
    {
        // The new field starts as a copy of like's parameters, so wavelength, plane and pitches
        // come from like. partOfField is then forced to 1, and Resize sets the counts to nx by ny.
        var w = (WaveField*)@new(176);
        *P(w) = *like;
        P(w)->partOfField = 1;
        Resize((FieldParam*)w, nx, ny);
        return w;
    }

    /// <summary>
    /// Releases a field made by NewField; w must not be used afterwards.
    /// </summary>
    internal static unsafe void FreeField(WaveField* w)
    {
        za(w);
        NativeFreeRaw(w);
    }

    /// <summary>Copies the centred samples of a to the centre of b (or the centre of a to all of b).</summary>
    static unsafe void CopyCentred(WaveField* a, WaveField* b)
    {
        // Offsets between the two centres. With a 4 wide and b 8 wide, ox = 2 and b's column 2
        // reads a's column 0. With a 8 wide and b 4 wide, ox = -2 and b's column 0 reads a's
        // column 2, so a larger a is cropped to its centre.
        int ox = P(b)->nx / 2 - P(a)->nx / 2, oy = P(b)->ny / 2 - P(a)->ny / 2;
        for (int j = 0; j < P(b)->ny; j++)
        {
            for (int i = 0; i < P(b)->nx; i++)
            {
                long k = Old(a, i - ox, j - oy);
                // Where Old gives a negative index, the sample of b keeps the value it had, so a
                // smaller a is padded with whatever b held.
                if (k >= 0)
                {
                    b->data[(long)j * P(b)->nx + i] = a->data[k];
                }
            }
        }
    }

    /// <summary>
    /// The field of source propagated onto the grid of dest (counts, pitches, origin): a new
    /// field, or null after an error. propagate works on the computation field, centred like
    /// source and dest.
    /// </summary>
    static unsafe WaveField* Propagated(WaveField* source, FieldParamLayout* dest, int scale, Action<IntPtr> propagate)
    {
        vt(source);
        FieldParamLayout* s = P(source);
        // The work grid holds both fields: for a 256 by 256 source, a 128 by 128 destination and
        // scale 2, it is 512 by 512. It keeps the source's pitches, so propagate must leave its
        // samples spaced the way dest expects.
        var work = NewField(scale * Math.Max(s->nx, dest->nx), scale * Math.Max(s->ny, dest->ny), s);
        CopyCentred(source, work);
        propagate((IntPtr)work);
        var result = NewField(dest->nx, dest->ny, dest);
        // Samples are copied by index only. result has dest's parameters and is then given the
        // source's wavelength, real space and complex form.
        CopyCentred(work, result);
        // The work field is freed before the caller sees the result, so propagate must not hold on
        // to it.
        FreeField(work);
        (P(result)->wavelength, P(result)->space, P(result)->form) = (s->wavelength, Space.Real, Form.Complex);
        return result;
    }

    /// <summary>Puts result into w (its samples and parameters), or adds its samples to w.</summary>
    static unsafe void Deliver(WaveField* w, WaveField* result, bool add)
    {
        if (add)
        {
            oy(w, result);
        }
        else
        {
            // w's own partOfField survives the copy of result's parameters, while the samples come
            // from result.
            FieldParamLayout keep = *P(w);
            SetData(w, result->data, P(result)->nx, P(result)->ny);
            // result hands its samples over to w, and clearing the pointer keeps FreeField below
            // from reaching them through result.
            result->data = null;
            *P(w) = *P(result);
            (P(w)->partOfField, P(w)->window) = (keep.partOfField, P(result)->window);
        }
        FreeField(result);
    }

    /// <summary>
    /// Positive when dest lies further along z than the source.
    /// </summary>
    static unsafe double Distance(WaveField* source, FieldParamLayout* dest) => dest->plane.origin.z - P(source)->plane.origin.z;

    /// <summary>
    /// Shifted Fresnel from source to the grid of dest: per axis, with x = X0 + p Px and
    /// xi = XI0 + q Sx, exp(i pi (x - xi)^2 / (lambda d)) = post(x) pre(xi) exp(-i 2 pi p q Px Sx / (lambda d)),
    /// pre(xi) = exp(i pi (xi^2 - 2 X0 (xi - XI0)) / (lambda d)), post(x) = exp(i pi (x^2 - 2 XI0 x) / (lambda d)).
    /// </summary>
    static unsafe void ShiftedFresnel(WaveField* w, WaveField* source, FieldParamLayout* dest, ShiftedFresnelPropDescriptor* given, bool add)
    {
        FieldParamLayout* s = P(source);
        double d = Distance(source, dest), lambda = s->wavelength;
        // A zero distance, a non-positive destination pitch, or a descriptor that rz finds
        // incompatible ends the call with w unchanged.
        if (!Check(d != 0, ErrorCode.InvalidArgument) || !Check(dest->px > 0 && dest->py > 0, ErrorCode.InvalidPitch)
            || given != null && !Check(rz(given, d, dest->px, dest->py, source), ErrorCode.IncompatibleDescriptor))
        {
            return;
        }
        // o is the destination origin (X0 in the summary) and so is the source origin (XI0).
        Vector o = dest->plane.origin, so = s->plane.origin;
        var result = Propagated(source, dest, 1, work =>
        {
            var t = (WaveField*)work;
            int nx = P(t)->nx, ny = P(t)->ny;
            // Pre-chirp: x is the offset from the source origin, so x + so.x is xi, and this phase
            // is pre(xi).
            Fill(t, (x, y, u) => u * NComplex.FromPolarCoordinates(1, Math.PI / (lambda * d)
                * (Square(x + so.x) - 2 * o.x * x + Square(y + so.y) - 2 * o.y * y)));
            // The scale n * Px * Sx / (lambda d) turns the transform's exp(-i 2 pi s p q / n) into
            // the cross term exp(-i 2 pi p q Px Sx / (lambda d)). A caller's descriptor is used as
            // it is; one built here is released right after the transform.
            ScaledFftDescriptor* sfd = given != null ? given->sfd
                : Fitted(null, nx, ny, nx * dest->px * s->px / (lambda * d), ny * dest->py * s->py / (lambda * d));
            ScaledTransform(t, sfd);
            if (given == null)
            {
                rv(sfd);
                NativeFreeRaw(sfd);
            }
            (P(t)->px, P(t)->py) = (dest->px, dest->py);
            // Fresnel prefactor: amplitude is the source pixel area / (lambda d), and the phase 2
            // pi d / lambda - pi / 2 carries the 1/i of the integral.
            NComplex factor = NComplex.FromPolarCoordinates(s->px * s->py / (lambda * d), 2 * Math.PI * d / lambda - Math.PI / 2);
            // Once the pitches are dest's, x + o.x is the destination coordinate, and this step
            // applies post(x).
            Fill(t, (x, y, u) => u * factor * NComplex.FromPolarCoordinates(1, Math.PI / (lambda * d)
                * (Square(x + o.x) - 2 * so.x * (x + o.x) + Square(y + o.y) - 2 * so.y * (y + o.y))));
        });
        Deliver(w, result, add);
    }

    static double Square(double x) => x * x;

    /// <summary>This field's parameters with another origin and pitches.</summary>
    static unsafe FieldParamLayout Moved(WaveField* w, Vector* origin, double px, double py)
    {
        // Counts, wavelength and form stay those of w; only the origin and pitches change.
        FieldParamLayout dest = *P(w);
        (dest.plane.origin, dest.px, dest.py) = (*origin, px, py);
        return dest;
    }

    internal static unsafe void ua(WaveField* w, Vector* destOrigin, double destPx, double destPy, ShiftedFresnelPropDescriptor* d)
    {
        FieldParamLayout dest = Moved(w, destOrigin, destPx, destPy);
        // w is both source and target, so it is replaced by its own field seen on the moved grid.
        ShiftedFresnel(w, w, &dest, d, false);
    }

    internal static unsafe void ua(WaveField* w, Vector* destOrigin, double destPx, double destPy) => ua(w, destOrigin, destPx, destPy, null);

    internal static unsafe void ua(WaveField* w, WaveField* source, ShiftedFresnelPropDescriptor* d)
    {
        // Source and target must match in size, otherwise nothing happens. w's own parameters give
        // the destination grid.
        if (SameSize(w, source))
        {
            ShiftedFresnel(w, source, P(w), d, false);
        }
    }

    internal static unsafe void ua(WaveField* w, WaveField* source) => ua(w, source, null);

    /// <summary>
    /// Works like ua without a descriptor, but has no size check, so the destination counts may
    /// differ from the source's.
    /// </summary>
    internal static unsafe void tw(WaveField* w, WaveField* source) => ShiftedFresnel(w, source, P(w), null, false);

    internal static unsafe void tv(WaveField* w, WaveField* source, ShiftedFresnelPropDescriptor* d)
    {
        if (SameSize(w, source))
        {
            // Adds the propagated field to w's samples instead of replacing them.
            ShiftedFresnel(w, source, P(w), d, true);
        }
    }

    internal static unsafe void tu(WaveField* w, WaveField* source) => ShiftedFresnel(w, source, P(w), null, true);

    internal static unsafe ShiftedFresnelPropDescriptor* ConstructShiftedFresnelPropDescriptor(ShiftedFresnelPropDescriptor* d,
        double distance, double destPx, double destPy, double sourcePx, double sourcePy, double wavelength, int nx, int ny)
    {
        (d->distance, d->destPx, d->destPy, d->sourcePx, d->sourcePy, d->wavelength, d->nx, d->ny)
            = (distance, destPx, destPy, sourcePx, sourcePy, wavelength, nx, ny);
        // Uses the same scale formula as ShiftedFresnel's own descriptor. Each call allocates a
        // new scaled descriptor, and ry releases it.
        d->sfd = Fitted(null, nx, ny, nx * destPx * sourcePx / (wavelength * distance), ny * destPy * sourcePy / (wavelength * distance));
        return d;
    }

    internal static unsafe ShiftedFresnelPropDescriptor* ConstructShiftedFresnelPropDescriptor(ShiftedFresnelPropDescriptor* d,
        double distance, double destPx, double destPy, WaveField* source)
    {
        FieldParamLayout* s = P(source);
        return ConstructShiftedFresnelPropDescriptor(d, distance, destPx, destPy, s->px, s->py, s->wavelength, s->nx, s->ny);
    }

    static bool Near(double a, double b) => Math.Abs(a - b) <= positionTolerance;

    /// <summary>
    /// A null descriptor never matches. Doubles must agree within positionTolerance and counts must
    /// agree exactly.
    /// </summary>
    internal static unsafe bool rz(ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy,
        double sourcePx, double sourcePy, double wavelength, int nx, int ny) =>
        d != null && Near(d->distance, distance) && Near(d->destPx, destPx) && Near(d->destPy, destPy) && Near(d->sourcePx, sourcePx)
        && Near(d->sourcePy, sourcePy) && Near(d->wavelength, wavelength) && d->nx == nx && d->ny == ny;

    internal static unsafe bool rz(ShiftedFresnelPropDescriptor* d, double distance, double destPx, double destPy, WaveField* source)
    {
        FieldParamLayout* s = P(source);
        return rz(d, distance, destPx, destPy, s->px, s->py, s->wavelength, s->nx, s->ny);
    }

    /// <summary>
    /// Two nulls count as equal and one null as unequal; otherwise a is tested against b's values.
    /// </summary>
    internal static unsafe bool og(ShiftedFresnelPropDescriptor* a, ShiftedFresnelPropDescriptor* b) =>
        a == null || b == null ? a == b : rz(a, b->distance, b->destPx, b->destPy, b->sourcePx, b->sourcePy, b->wavelength, b->nx, b->ny);

    /// <summary>
    /// Releases the scaled descriptor, if there is one, and zeroes every field of d.
    /// </summary>
    internal static unsafe void ry(ShiftedFresnelPropDescriptor* d)
    {
        if (d->sfd != null)
        {
            rv(d->sfd);
            NativeFreeRaw(d->sfd);
        }
        *d = default;
    }

    /// <summary>
    /// Reinterprets the descriptor as its layout; here the scaled descriptor lives inside the
    /// layout rather than behind a pointer.
    /// </summary>
    static unsafe CtShiftedFresnelPropLayout* Ct(CtShiftedFresnelPropDescriptor* d) => (CtShiftedFresnelPropLayout*)d;

    /// <summary>The kernels of the shifted Fresnel transform for destination pitch = source pitch.</summary>
    internal static unsafe CtShiftedFresnelPropDescriptor* hp(CtShiftedFresnelPropDescriptor* d, double distance, int nx, int ny, double px, double py, double wavelength)
    {
        CtShiftedFresnelPropLayout* c = Ct(d);
        (c->distance, c->nx, c->ny, c->px, c->py, c->wavelength) = (distance, nx, ny, px, py, wavelength);
        // With equal pitches the scale is n p^2 / (lambda d). rx builds the embedded descriptor in
        // place.
        rx(&c->sfd, nx, ny, nx * px * px / (wavelength * distance), ny * py * py / (wavelength * distance));
        return d;
    }

    internal static unsafe CtShiftedFresnelPropDescriptor* hp(CtShiftedFresnelPropDescriptor* d, double distance, FieldParam* source) =>
        hp(d, distance, P(source)->nx, P(source)->ny, P(source)->px, P(source)->py, P(source)->wavelength);

    /// <summary>
    /// Unlike rz, there is no null test here, so d must point to a descriptor.
    /// </summary>
    internal static unsafe bool ho(CtShiftedFresnelPropDescriptor* d, double distance, int nx, int ny, double px, double py, double wavelength)
    {
        CtShiftedFresnelPropLayout* c = Ct(d);
        return Near(c->distance, distance) && c->nx == nx && c->ny == ny && Near(c->px, px) && Near(c->py, py) && Near(c->wavelength, wavelength);
    }

    internal static unsafe bool ho(CtShiftedFresnelPropDescriptor* d, double distance, FieldParam* source) =>
        ho(d, distance, P(source)->nx, P(source)->ny, P(source)->px, P(source)->py, P(source)->wavelength);

    internal static unsafe void hn(CtShiftedFresnelPropDescriptor* d)
    {
        // Releases the embedded scaled descriptor, then zeroes the layout.
        rv(&Ct(d)->sfd);
        *Ct(d) = default;
    }

    /// <summary>
    /// The frequencies u whose impulse response, shifted by x0 over distance d, stays inside the
    /// computation window [-half, half]: x0 - half &lt;= d lambda u / sqrt(1 - lambda^2 u^2) &lt;= x0 + half.
    /// </summary>
    static (double, double) ShiftedBand(double x0, double half, double d, double lambda)
    {
        // With no distance the response does not spread. Every frequency passes when the shift
        // lies inside the window and none do otherwise, since (0, -1) rejects every u.
        if (d == 0)
        {
            return Math.Abs(x0) <= half ? (double.MinValue, double.MaxValue) : (0, -1);
        }
        // Solving d lambda u / sqrt(1 - lambda^2 u^2) = c gives u = (c/d) / (lambda sqrt(1 +
        // (c/d)^2)). For x0 = 0, half = 1, d = 1 and lambda = 1 this yields (-0.707, 0.707). A
        // negative d reverses the bounds, hence the Min and Max.
        double a = (x0 - half) / d, b = (x0 + half) / d;
        a /= lambda * Math.Sqrt(1 + a * a);
        b /= lambda * Math.Sqrt(1 + b * b);
        return (Math.Min(a, b), Math.Max(a, b));
    }

    /// <summary>
    /// Band-limited shifted angular spectrum on a grid 2 * precision times the fields, the
    /// destination of the source's pitch at the origin of dest.
    /// </summary>
    static unsafe void ShiftedAsm(WaveField* w, WaveField* source, int precision, bool add, bool anySize)
    {
        FieldParamLayout* s = P(source);
        FieldParamLayout dest = *P(w);
        // Precision below 1, differing sizes unless anySize is set, or differing pitches when
        // adding ends the call.
        if (!Check(precision >= 1, ErrorCode.InvalidArgument) || !anySize && !SameSize(w, source)
            || add && !Check(Near(dest.px, s->px) && Near(dest.py, s->py), ErrorCode.PitchMismatch))
        {
            return;
        }
        (dest.px, dest.py, dest.space) = (s->px, s->py, Space.Real);
        // shift.z serves as the distance, and shift.x and shift.y as the lateral offsets.
        Vector shift = Sub(dest.plane.origin, s->plane.origin);
        double lambda = s->wavelength, k2 = 1 / (lambda * lambda);
        // With precision 1 and 256 by 256 fields, the work grid is 512 by 512.
        var result = Propagated(source, &dest, 2 * precision, work =>
        {
            var t = (WaveField*)work;
            // Forward centred FFT; after it, Fill sees frequencies u and v, and the pitches are
            // frequency intervals.
            uo(t, -1);
            // The half width combines the source pitch with the work count, giving the extent of
            // the real-space computation window.
            var (u0, u1) = ShiftedBand(shift.x, P(t)->nx * s->px / 2, shift.z, lambda);
            var (v0, v1) = ShiftedBand(shift.y, P(t)->ny * s->py / 2, shift.z, lambda);
            Fill(t, (u, v, f) =>
            {
                // w2 < 0 marks evanescent waves. These, and frequencies outside the shifted band,
                // are set to zero.
                double w2 = k2 - u * u - v * v;
                return w2 < 0 || u < u0 || u > u1 || v < v0 || v > v1 ? 0
                    : f * NComplex.FromPolarCoordinates(1, 2 * Math.PI * (Math.Sqrt(w2) * shift.z + u * shift.x + v * shift.y));
            });
            // The backward FFT divides by nx * ny and restores real space and the source's
            // pitches.
            uo(t, 1);
        });
        Deliver(w, result, add);
    }

    /// <summary>
    /// uh replaces and ug adds, both requiring equal sizes; uf replaces and ue adds for any sizes,
    /// at precision 1.
    /// </summary>
    internal static unsafe void uh(WaveField* w, WaveField* source, int precision) => ShiftedAsm(w, source, precision, false, false);

    internal static unsafe void ug(WaveField* w, WaveField* source, int precision) => ShiftedAsm(w, source, precision, true, false);

    internal static unsafe void uf(WaveField* w, WaveField* source) => ShiftedAsm(w, source, 1, false, true);

    internal static unsafe void ue(WaveField* w, WaveField* source) => ShiftedAsm(w, source, 1, true, true);
}
