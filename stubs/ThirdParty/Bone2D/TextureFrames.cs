// Stand-in for Bone2D's TextureFrames: the armature's texture atlas, here only its materials.
using System;
using UnityEngine;

namespace Bone2D
{
    [Serializable]
    public class TextureFrames
    {
        public Material[] materials = new Material[0];
    }
}
