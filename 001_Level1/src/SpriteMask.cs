using UnityEngine;

/// <summary>
/// Shows only the maskSize rect of the sprite it masks (local units of this object).
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
}
