// Stand-in for Bone2D's Armature component: plays its named animations one at a time; an animation lasts its length (default 1 s), advanced by Time.deltaTime, then runs its end callback; looping ones repeat.
using System;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        public string[] anims = new string[0];
        /// <summary>Length in seconds of anims[i]; a missing or non-positive entry means 1 s.</summary>
        public float[] animLengths = new float[0];
        /// <summary>Whether anims[i] loops; a missing entry means it plays once.</summary>
        public bool[] animLoops = new bool[0];
        public TextureFrames textureFrames = new TextureFrames();

        /// <summary>The animation playing (or last played), null before the first.</summary>
        public string currentAnimation { get; private set; }

        float _time;
        float _length;
        bool _loop;
        Action _onEnd;

        /// <summary>A name not in anims (its art is missing) plays once for 1 s.</summary>
        public void PlayAnimation(string animName, Action callback = null)
        {
            int index = Array.IndexOf(anims, animName);
            Play(animName, index, callback);
        }

        public void PlayAnimationByIndex(int index, Action callback = null)
        {
            string animName = index >= 0 && index < anims.Length ? anims[index] : index.ToString();
            Play(animName, index < anims.Length ? index : -1, callback);
        }

        void Play(string animName, int index, Action callback)
        {
            currentAnimation = animName;
            _time = 0f;
            _length = index >= 0 && index < animLengths.Length && animLengths[index] > 0f ? animLengths[index] : 1f;
            _loop = index >= 0 && index < animLoops.Length && animLoops[index];
            _onEnd = callback;
        }

        void Update()
        {
            if (currentAnimation == null || (!_loop && _time >= _length))
            {
                return;
            }
            _time += Time.deltaTime;
            if (_time < _length)
            {
                return;
            }
            if (_loop)
            {
                _time %= _length;
            }
            Action onEnd = _onEnd;
            _onEnd = null;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
