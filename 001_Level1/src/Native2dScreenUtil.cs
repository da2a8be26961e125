using UnityEngine;

/// <summary>
/// The screen's size and its corners, edge centres and centre in world units, seen by the main
/// camera (z 0).
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenWidth()
    {
        // Example: an orthographic camera of size 5 on a 1024 x 768 screen gives 10 x 1024 / 768 ≈
        // 13.33.
        return GetScreenTopRight().x - GetScreenBottomLeft().x;
    }

    public static float GetScreenHeight()
    {
        return GetScreenTopRight().y - GetScreenBottomLeft().y;
    }

    public static Vector3 GetScreenCenter()
    {
        return ToWorld(0.5f, 0.5f);
    }

    public static Vector3 GetScreenTopCenter()
    {
        return ToWorld(0.5f, 1f);
    }

    public static Vector3 GetScreenBottomCenter()
    {
        return ToWorld(0.5f, 0f);
    }

    public static Vector3 GetScreenMiddleLeft()
    {
        return ToWorld(0f, 0.5f);
    }

    public static Vector3 GetScreenMiddleRight()
    {
        return ToWorld(1f, 0.5f);
    }

    public static Vector3 GetScreenTopLeft()
    {
        return ToWorld(0f, 1f);
    }

    public static Vector3 GetScreenTopRight()
    {
        return ToWorld(1f, 1f);
    }

    public static Vector3 GetScreenBottomLeft()
    {
        return ToWorld(0f, 0f);
    }

    public static Vector3 GetScreenBottomRight()
    {
        return ToWorld(1f, 0f);
    }

    private static Vector3 ToWorld(float x, float y)
    {
        // The screen point's z is its distance from the camera; at 0, x and y come out right only
        // for an orthographic camera.
        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0f));
        // Flattened onto the 2D plane whatever the camera's own z.
        p.z = 0f;
        return p;
    }
}
