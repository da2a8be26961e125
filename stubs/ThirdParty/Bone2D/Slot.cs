// Stand-in for Bone2D's Slot component: which of its displays is shown (state only).
using UnityEngine;

namespace Bone2D
{
    public class Slot : MonoBehaviour
    {
        public int displayIndex;
    }
}
