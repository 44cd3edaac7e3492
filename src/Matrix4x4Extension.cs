/*
 * Builds projection matrices from explicit view-volume bounds, in the OpenGL convention where the
 * camera looks down -Z and depth maps into the range -1 to 1. The bounds on each axis must differ,
 * or the divisions produce infinities.
 */
using UnityEngine;

public static class Matrix4x4Extension {
    public static Matrix4x4 GetPerspectiveProjection(float left, float right, float bottom, float top, float near, float far)
	{
		// With near 1 and bounds -1 to 1, the X scale is 1. Bounds that aren't symmetric move the
		// center through a and b instead.
		var x = 2.0F * near / (right - left);
		var y = 2.0F * near / (top - bottom);
		var a = (right + left) / (right - left);
		var b = (top + bottom) / (top - bottom);
		var c = -(far + near) / (far - near);
		var d = -(2.0F * far * near) / (far - near);
		// Row 3 makes clip w equal to -z, which gives the perspective divide. With near 1 and far
		// 3, z = -1 maps to depth -1 and z = -3 maps to depth 1.
		const float e = -1.0F;
		var m = new Matrix4x4
		        {
		            [0, 0] = x,
		            [0, 1] = 0f,
		            [0, 2] = a,
		            [0, 3] = 0f,
		            [1, 0] = 0f,
		            [1, 1] = y,
		            [1, 2] = b,
		            [1, 3] = 0f,
		            [2, 0] = 0f,
		            [2, 1] = 0f,
		            [2, 2] = c,
		            [2, 3] = d,
		            [3, 0] = 0f,
		            [3, 1] = 0f,
		            [3, 2] = e,
		            [3, 3] = 0f
		        };

		return m;
	}

	public static Matrix4x4 GetOrthographicProjection(float left, float right, float bottom, float top, float near, float far) {
        var x = 2.0F / (right - left);
		var y = 2.0F / (top - bottom);
		// With near 1 and far 3, z is -1 and c is -2, so view z = -1 gives -1 and view z = -3
		// gives 1.
		var z = -2.0F / (far - near);
		var a = -(right + left) / (right - left);
		var b = -(top + bottom) / (top - bottom);
		var c = -(far + near) / (far - near);
		const float e = 1.0F;

        var m = new Matrix4x4() { 
            [0, 0] = x,
            [0, 1] = 0,
            [0, 2] = 0,
            [0, 3] = a,
            [1, 0] = 0,
            [1, 1] = y,
            [1, 2] = 0,
            [1, 3] = b,
            [2, 0] = 0,
            [2, 1] = 0,
            [2, 2] = z,
            [2, 3] = c,
            [3, 0] = 0,
            [3, 1] = 0,
            [3, 2] = 0,
            [3, 3] = e
        };
		return m;
	}
}
