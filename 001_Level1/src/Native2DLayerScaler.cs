using UnityEngine;

/// <summary>
/// Marks the root of the native 2D layer of a scene (its armatures are found under it).
/// </summary>
public class Native2DLayerScaler : MonoBehaviour
{
}
