/*
 * Works out a camera's view extents and builds its projection matrix from them, with an optional
 * sub-pixel offset. The extents are packed as half-width, half-height, center X and center Y. The
 * mono overloads read field of view or orthographic size, and the stereo overloads unproject the
 * eye's own matrix. GetProjectionMatrix always uses the mono extents.
 */
using UnityEngine;

public static class CameraExtension
{
    public static Vector4 GetProjectionExtents(this Camera camera)
    {
        return GetProjectionExtents(camera, 0.0f, 0.0f);
    }

    public static Vector4 GetProjectionExtents(this Camera camera, float texelOffsetX, float texelOffsetY)
    {
        if (camera == null) return Vector4.zero;

        // For perspective this is the half-height at distance 1. A 60° field of view gives tan 30°
        // ≈ 0.577. For orthographic it is the half-height in world units.
        var extHeight = camera.orthographic
            ? camera.orthographicSize
            : Mathf.Tan(0.5f * Mathf.Deg2Rad * camera.fieldOfView);
        var extWidth = extHeight * camera.aspect;

        // This is the size of one pixel in extent units. At 1080 pixels high, 0.577 / 540 ≈
        // 0.00107, so an offset of 0.5 moves the view by half a pixel.
        var texelSizeX = extWidth / (0.5f * camera.pixelWidth);
        var texelSizeY = extHeight / (0.5f * camera.pixelHeight);
        var offsetX = texelSizeX * texelOffsetX;
        var offsetY = texelSizeY * texelOffsetY;

        return new Vector4(extWidth, extHeight, offsetX, offsetY);
    }

    public static Vector4 GetProjectionExtents(this Camera camera, Camera.StereoscopicEye eye)
    {
        return GetProjectionExtents(camera, eye, 0.0f, 0.0f);
    }
    public static Vector4 GetProjectionExtents(this Camera camera, Camera.StereoscopicEye eye, float texelOffsetX, float texelOffsetY)
    {
        var m = camera.GetStereoProjectionMatrix(eye).inverse;
        // Unprojects the NDC corners (-1,-1) and (1,1). MultiplyPoint3x4 skips the divide by w,
        // which cancels here because only the ratios to z are kept.
        var p1 = m.MultiplyPoint3x4(new Vector3(-1, -1, 0.95f));
        var p2 = m.MultiplyPoint3x4(new Vector3( 1,  1, 0.95f));

        // Dividing by -z puts both corners on the plane z = -1, which matches the distance-1
        // extents of the mono overload.
        p1 /= -p1.z;
        p2 /= -p2.z;

        var dx = 0.5f * (p2.x - p1.x);
        var dy = 0.5f * (p2.y - p1.y);

        var texelSizeX = dx / (0.5f * camera.pixelWidth);
        var texelSizeY = dy / (0.5f * camera.pixelHeight);

        // An eye's frustum can be off-center, so its center is added before the pixel offset.
        var offsetX = 0.5f * (p2.x + p1.x) + texelSizeX * texelOffsetX;
        var offsetY = 0.5f * (p2.y + p1.y) + texelSizeY * texelOffsetY;

        return new Vector4(dx, dy, offsetX, offsetY);
    }

    public static Matrix4x4 GetProjectionMatrix(this Camera camera)
    {
        return GetProjectionMatrix(camera, 0.0f, 0.0f);
    }

    public static Matrix4x4 GetProjectionMatrix(this Camera camera, float texelOffsetX, float texelOffsetY)
    {
        // A null camera gives the identity matrix.
        if (camera == null) return Matrix4x4.identity;
        var ext = GetProjectionExtents(camera, texelOffsetX, texelOffsetY);
        var farClip = camera.farClipPlane;
        var nearClip = camera.nearClipPlane;
        // The bounds are the center plus or minus the half-extent on each axis.
        var xmin = ext.z - ext.x;
        var xmax = ext.z + ext.x;
        var ymin = ext.w - ext.y;
        var ymax = ext.w + ext.y;

        if (camera.orthographic)
		{
			return Matrix4x4Extension.GetOrthographicProjection(xmin, xmax, ymin, ymax, nearClip, farClip);
		}
		
		// Perspective extents are measured at distance 1, so they are multiplied by nearClip to
		// give the bounds on the near plane.
		return Matrix4x4Extension.GetPerspectiveProjection(xmin * nearClip, xmax * nearClip, ymin * nearClip, ymax * nearClip, nearClip, farClip);
    }
}
