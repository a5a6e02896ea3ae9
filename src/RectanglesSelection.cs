using UnityEngine;

/// <summary>
/// Helpers for the selection box: converts screen points to a GUI rect and draws it in OnGUI.
/// </summary>
public static class RectanglesSelection
{
    /// <summary>
    /// Screen positions have their origin at the bottom left, GUI rects at the top left, so y is
    /// flipped before taking the corners.
    /// </summary>
    public static Rect GetScreenRect(Vector3 screenPosition1, Vector3 screenPosition2)
    {
        screenPosition1.y = Screen.height - screenPosition1.y;
        screenPosition2.y = Screen.height - screenPosition2.y;

        Vector3 topLeft = Vector3.Min(screenPosition1, screenPosition2);
        Vector3 bottomRight = Vector3.Max(screenPosition1, screenPosition2);

        return Rect.MinMaxRect(topLeft.x, topLeft.y, bottomRight.x, bottomRight.y);
    }

    public static void DrawScreenRect(Rect rect, Color color)
    {
        GUI.color = color;
        GUI.DrawTexture(rect, Texture2D.whiteTexture);
        GUI.color = Color.white;
    }

    public static void DrawScreenRectBorder(Rect rect, float thickness, Color color)
    {
        // Top
        DrawScreenRect(Rect.MinMaxRect(rect.xMin, rect.yMin, rect.xMax, rect.yMin + thickness), color);
        // Left
        DrawScreenRect(Rect.MinMaxRect(rect.xMin, rect.yMin, rect.xMin + thickness, rect.yMax), color);
        // Right
        DrawScreenRect(Rect.MinMaxRect(rect.xMax - thickness, rect.yMin, rect.xMax, rect.yMax), color);
        // Bottom
        DrawScreenRect(Rect.MinMaxRect(rect.xMin, rect.yMax - thickness, rect.xMax, rect.yMax), color);
    }
}
