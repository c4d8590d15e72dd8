namespace Wfl
{
    public partial class RMatrix
    {
        /// <summary>Right-handed rotation by tx radians about the x axis.</summary>
        public static unsafe RMatrix RotationX(double tx)
        {
            return AxisRotation(0, tx);
        }

        /// <summary>Right-handed rotation by ty radians about the y axis.</summary>
        public static unsafe RMatrix RotationY(double ty)
        {
            return AxisRotation(1, ty);
        }

        /// <summary>Right-handed rotation by tz radians about the z axis.</summary>
        public static unsafe RMatrix RotationZ(double tz)
        {
            return AxisRotation(2, tz);
        }

        private static unsafe RMatrix AxisRotation(int axis, double t)
        {
            RMatrix matrix = new RMatrix();
            global::Module1.SetAxisRotation(matrix._rmatrix, axis, t);
            return matrix;
        }
    }
}
