/*
 * Level2 UI controller that reuses BaseGameUIController without adding behavior.
 */
using UnityEngine;

namespace Level2 {
    public class GameUIController : BaseGameUIController {
        protected override void Awake() {
            // Without this call, the base class's Awake would not run.
            base.Awake();
        }
    }
}
