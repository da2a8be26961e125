using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Check points of a scribble or foam zone, in the local space of the zone's container, and the
/// size of the grid cell they were laid out on (in pixels, 100 a world unit).
/// </summary>
public class ScribbleCheckData : ScriptableObject
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize;
}
