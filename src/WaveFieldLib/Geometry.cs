using System;
using WaveFieldLib;

// 3-D geometry: Vector, Line, Plane, RMatrix (3 x 3, row-major) and SFrequency.

internal partial class Module1
{
    static Vector Vec(double x, double y, double z) => new Vector { x = x, y = y, z = z };

    static Vector Sub(Vector a, Vector b) => Vec(a.x - b.x, a.y - b.y, a.z - b.z);

    static Vector Cross(Vector a, Vector b) => Vec(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    static double Dot(Vector a, Vector b) => a.x * b.x + a.y * b.y + a.z * b.z;

    static double Norm(Vector a) => Math.Sqrt(Dot(a, a));

    static Vector Scale(Vector a, double s) => Vec(a.x * s, a.y * s, a.z * s);

    internal static unsafe Vector* jh(Vector* v, double x, double y, double z)
    {
        *v = Vec(x, y, z);
        return v;
    }

    internal static unsafe double mm(Vector* v) => v->x;

    internal static unsafe double mn(Vector* v) => v->y;

    internal static unsafe double mo(Vector* v) => v->z;

    internal static unsafe void mp(Vector* v, double x) => v->x = x;

    internal static unsafe void mq(Vector* v, double y) => v->y = y;

    internal static unsafe void mr(Vector* v, double z) => v->z = z;

    internal static unsafe double mv(Vector* a, Vector* b) => Dot(*a, *b);

    /// <summary>Equal when the two points lie within PositionTolerance of each other.</summary>
    internal static unsafe bool nb(Vector* a, Vector* b) => so(a, b) <= positionTolerance;

    internal static unsafe bool nc(Vector* a, Vector* b) => !nb(a, b);

    internal static unsafe double st(Vector* v) => Norm(*v);

    /// <summary>Scales the vector to the length; a zero vector has no direction and stays.</summary>
    internal static unsafe void ss(Vector* v, double length)
    {
        double l = Norm(*v);
        if (l > 0)
        {
            *v = Scale(*v, length / l);
        }
    }

    internal static unsafe double sr(Vector* v) => Dot(*v, *v);

    internal static unsafe void sq(Vector* v) => ss(v, 1);

    internal static unsafe double so(Vector* v, Vector* p) => Norm(Sub(*v, *p));

    internal static unsafe double so(Vector* v, Line* line) =>
        Norm(Cross(Sub(*v, line->point), line->direction)) / Norm(line->direction);

    internal static unsafe double so(Vector* v, Plane* plane) =>
        Math.Abs(Dot(Sub(*v, plane->origin), plane->normal)) / Norm(plane->normal);

    internal static unsafe bool sn(Vector* v, Line* line) => so(v, line) <= positionTolerance;

    internal static unsafe bool sm(Vector* v, Plane* plane) => so(v, plane) <= positionTolerance;

    internal static unsafe bool sl(Vector* v) => v->x == 0 && v->y == 0 && v->z == 0;

    internal static unsafe Line* ConstructLine(Line* line, Vector* point, Vector* direction)
    {
        line->point = *point;
        line->direction = *direction;
        return line;
    }

    internal static unsafe Plane* ConstructPlane(Plane* plane, Vector* origin, Vector* normal)
    {
        plane->origin = *origin;
        plane->normal = *normal;
        return plane;
    }

    internal static unsafe Vector* PlaneOrigin(Plane* plane) => &plane->origin;

    internal static unsafe Vector* PlaneNormal(Plane* plane) => &plane->normal;

    /// <summary>The nine elements of the matrix, row-major.</summary>
    internal static unsafe double* Elements(RMatrix* m) => ((RMatrixLayout*)m)->m;

    /// <summary>The identity.</summary>
    internal static unsafe RMatrix* pz(RMatrix* m)
    {
        var layout = (RMatrixLayout*)m;
        layout->m = (double*)@new(9 * sizeof(double));
        layout->count = 9;
        layout->m[0] = layout->m[4] = layout->m[8] = 1;
        return m;
    }

    /// <summary>The rotation that turns the direction of source onto that of dest.</summary>
    internal static unsafe RMatrix* pz(RMatrix* m, Vector* dest, Vector* source)
    {
        pz(m);
        double* r = Elements(m);
        Vector a = Scale(*source, 1 / Norm(*source));
        Vector b = Scale(*dest, 1 / Norm(*dest));
        // 1 + c = 1 + a.b as |a + b|^2 / 2, which keeps its digits near opposite directions.
        Vector sum = Vec(a.x + b.x, a.y + b.y, a.z + b.z);
        double onePlusC = Dot(sum, sum) / 2;
        if (onePlusC < 1e-16)
        {
            // Opposite directions: a half turn about an axis normal to them.
            Vector e = Math.Abs(a.x) < 0.6 ? Vec(1, 0, 0) : Vec(0, 1, 0);
            Vector n = Cross(a, e);
            n = Scale(n, 1 / Norm(n));
            double[] nn = { n.x, n.y, n.z };
            for (int i = 0; i < 9; i++)
            {
                r[i] = 2 * nn[i / 3] * nn[i % 3] - (i % 4 == 0 ? 1 : 0);
            }
            return m;
        }
        // Rodrigues: R = I + K + K^2 / (1 + c), K the cross-product matrix of a x b = a x (a + b).
        Vector k = Cross(a, sum);
        double[] kk = { 0, -k.z, k.y, k.z, 0, -k.x, -k.y, k.x, 0 };
        for (int i = 0; i < 9; i++)
        {
            int row = i / 3, col = i % 3;
            double square = 0;
            for (int j = 0; j < 3; j++)
            {
                square += kk[row * 3 + j] * kk[j * 3 + col];
            }
            r[i] += kk[i] + square / onePlusC;
        }
        return m;
    }

    /// <summary>Frees the elements.</summary>
    internal static unsafe void je(RMatrix* m)
    {
        var layout = (RMatrixLayout*)m;
        NativeFreeRaw(layout->m);
        layout->m = null;
        layout->count = 0;
    }

    /// <summary>Right-handed rotation by t radians about axis 0 (x), 1 (y) or 2 (z).</summary>
    internal static unsafe void SetAxisRotation(RMatrix* m, int axis, double t)
    {
        double* r = Elements(m);
        int a = (axis + 1) % 3, b = (axis + 2) % 3;
        for (int i = 0; i < 9; i++)
        {
            r[i] = i % 4 == 0 ? 1 : 0;
        }
        r[a * 3 + a] = r[b * 3 + b] = Math.Cos(t);
        r[b * 3 + a] = Math.Sin(t);
        r[a * 3 + b] = -Math.Sin(t);
    }

    internal static unsafe SFrequency* ConstructSFrequency(SFrequency* f, double u, double v, double wavelength)
    {
        f->u = u;
        f->v = v;
        f->wavelength = wavelength;
        eg(f);
        return f;
    }

    /// <summary>w from u^2 + v^2 + w^2 = 1/wavelength^2; zero for an evanescent frequency.</summary>
    internal static unsafe void eg(SFrequency* f)
    {
        double k = 1 / f->wavelength;
        f->w = Math.Sqrt(Math.Max(0, k * k - f->u * f->u - f->v * f->v));
    }
}
