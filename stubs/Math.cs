// Stand-in for Managed DirectX 1.1's math types (Microsoft.DirectX.dll): only the members the
// project calls. Row vectors and left-handed matrices, as Direct3D uses them.
using System;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Normalize(Vector3 source)
        {
            var length = (float)Math.Sqrt(Dot(source, source));
            return new Vector3(source.X / length, source.Y / length, source.Z / length);
        }

        /// <summary>
        /// Dot and Cross are internal here, whereas the library exposes them publicly.
        /// </summary>
        internal static float Dot(Vector3 left, Vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        internal static Vector3 Cross(Vector3 left, Vector3 right)
        {
            return new Vector3(left.Y * right.Z - left.Z * right.Y,
                               left.Z * right.X - left.X * right.Z,
                               left.X * right.Y - left.Y * right.X);
        }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public struct Matrix
    {
        // Row by row: element (row, column) is at row * 4 + column.
        private float[] elements;

        private Matrix(params float[] elements)
        {
            this.elements = elements;
        }

        /// <summary>
        /// A default Matrix has no element array, so multiplying one throws NullReferenceException
        /// here, unlike the library Matrix, whose default reads as all zeros.
        /// </summary>
        public static Matrix operator *(Matrix left, Matrix right)
        {
            var product = new float[16];
            for (int row = 0; row < 4; row++)
                for (int column = 0; column < 4; column++)
                    for (int k = 0; k < 4; k++)
                        product[row * 4 + column] += left.elements[row * 4 + k] * right.elements[k * 4 + column];
            return new Matrix(product);
        }

        public static Matrix RotationX(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix(1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1);
        }

        public static Matrix RotationZ(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            return new Matrix(c, s, 0, 0, -s, c, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
        }

        public static Matrix Translation(Vector3 offset)
        {
            return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, offset.X, offset.Y, offset.Z, 1);
        }

        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            var zAxis = Vector3.Normalize(new Vector3(cameraTarget.X - cameraPosition.X,
                cameraTarget.Y - cameraPosition.Y, cameraTarget.Z - cameraPosition.Z));
            var xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
            var yAxis = Vector3.Cross(zAxis, xAxis);
            return new Matrix(
                xAxis.X, yAxis.X, zAxis.X, 0,
                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                -Vector3.Dot(xAxis, cameraPosition), -Vector3.Dot(yAxis, cameraPosition), -Vector3.Dot(zAxis, cameraPosition), 1);
        }

        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            var yScale = (float)(1 / Math.Tan(fieldOfViewY / 2));
            var depth = zfarPlane / (zfarPlane - znearPlane);
            return new Matrix(
                yScale / aspectRatio, 0, 0, 0,
                0, yScale, 0, 0,
                0, 0, depth, 1,
                0, 0, -znearPlane * depth, 0);
        }
    }
}
