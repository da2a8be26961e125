using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The store prefabs: IapPopUp, MiniIapPopup, SceneLocked, IconParticle (what Unity's prefab assets would hold).</summary>
    public static partial class GameScenes
    {
        static partial void RegisterStore()
        {
            Resources.RegisterPrefab("IapPopUp", root => StorePopup(root, false));
            Resources.RegisterPrefab("MiniIapPopup", root => StorePopup(root, true));
            Resources.RegisterPrefab("SceneLocked", SceneLocked);
            Resources.RegisterPrefab("IconParticle", root => root.AddComponent<ParticleSystem>());
        }

        /// <summary>
        /// IapPopUp / MiniIapPopup: mask, panel, the four buy buttons (InitBtns greys them), then Restore
        /// and Close in the store, or Video, Store and Close in the mini popup a lock opens.
        /// </summary>
        static void StorePopup(GameObject root, bool mini)
        {
            root.AddComponent<RectTransform>();
            IapPopUp p = root.AddComponent<IapPopUp>();
            p.mask = B.Ui("Mask", root, 0, 0, 2048, 2048, typeof(Image)).GetComponent<Image>();
            p.container = (RectTransform)B.Ui("Container", root, 0, 0, 800, 600).transform;
            GameObject c = p.container.gameObject;
            p.btnFullVersion = B.Button("btnFullVersion", c, p, "OnClickGetFullVersion", -300, 100);
            p.btnAllContent = B.Button("btnAllContent", c, p, "OnClickGetAllContent", -100, 100);
            p.btnAllLevel = B.Button("btnAllLevel", c, p, "OnClickGetAllLevel", 100, 100);
            p.btnNoAds = B.Button("btnNoAds", c, p, "OnClickGetNoAds", 300, 100);
            if (mini)
            {
                p.btnVideo = B.Button("btnVideo", c, p, "OnClickVideo", -150, -150);
                B.Button("btnStore", c, p, "OnClickStore", 150, -150);
            }
            else
            {
                p.btnRestore = B.Button("btnRestore", c, p, "OnClickRestore", 0, -150);
            }
            B.Button("btnClose", c, p, "Close", 370, 270);
        }

        /// <summary>SceneLocked: a full-screen mask, the lock button and the map button.</summary>
        static void SceneLocked(GameObject root)
        {
            root.AddComponent<RectTransform>();
            ScenLockedController s = root.AddComponent<ScenLockedController>();
            s.mask = B.Ui("Mask", root, 0, 0, 2048, 2048, typeof(Image)).GetComponent<Image>();
            s.lockBtn = B.Button("btnLock", root, s, "OnClickLock").transform;
            B.Button("btnMap", root, s, "OnClickMap", -450, 330);
        }
    }
}
