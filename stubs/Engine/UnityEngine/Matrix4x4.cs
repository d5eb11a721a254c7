// Stand-in for UnityEngine.Matrix4x4 (the Unity engine is not here): a 4x4 transform matrix.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        readonly float[] m; // row-major, never changed once built; null is the zero matrix

        Matrix4x4(float[] m) { this.m = m; }

        public float this[int row, int col] => m == null ? 0f : m[row * 4 + col];

        public static Matrix4x4 identity => new Matrix4x4(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });

        // Translation * Rotation * Scale: the columns are the rotated, scaled axes, then the position.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 cx = q * new Vector3(s.x, 0, 0), cy = q * new Vector3(0, s.y, 0), cz = q * new Vector3(0, 0, s.z);
            return new Matrix4x4(new float[] {
                cx.x, cy.x, cz.x, pos.x,
                cx.y, cy.y, cz.y, pos.y,
                cx.z, cy.z, cz.z, pos.z,
                0, 0, 0, 1 });
        }
    }
}
