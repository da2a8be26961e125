// Stand-in for Spine's SkeletonAnimation component: holds the skeleton and its AnimationState, advanced each frame by Time.deltaTime * timeScale.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Skeleton skeleton = new Skeleton();
        public float timeScale = 1f;
        AnimationState _state;

        public AnimationState state
        {
            get
            {
                if (_state == null)
                {
                    _state = new AnimationState(skeleton.Data);
                }
                return _state;
            }
        }

        void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
