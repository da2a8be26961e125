/*
 * Holds a public Texture array that Unity can serialize and show in the Inspector; the
 * constructor, Start and Update are empty.
 */
using UnityEngine;

public class MaskTexture : MonoBehaviour
{
    public MaskTexture()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public Texture[] textures;
}
