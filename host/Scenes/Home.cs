/*
 * Registers one scene and six prefab names for the home page, and three prefab builders serve all
 * six names. The scene builder places a camera, one object holding both HomePageManager and
 * CommUIButtonController, world decor, particle systems and an armature, then a canvas of buttons.
 * Each button is wired by method name as a persistent call. Each prefab builder gets an empty
 * root, gives it a RectTransform and its controller, then adds the children and fills the
 * controller's fields.
 */
using Bone2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The HomePage scene and the confirm / rate-us / block-layer prefabs (what Unity's assets would hold).</summary>
    public static partial class GameScenes
    {
        /// <summary>
        /// The three confirm names, and both block-layer names, get the same structure because they
        /// share a builder.
        /// </summary>
        static partial void RegisterHome()
        {
            SceneManager.RegisterScene("HomePage", HomePage);
            Resources.RegisterPrefab("ConfirmPopUp", HomeConfirmPrefab);
            Resources.RegisterPrefab("RestartPopUp", HomeConfirmPrefab);
            Resources.RegisterPrefab("ReteUsSecondPopUp", HomeConfirmPrefab);
            Resources.RegisterPrefab("RateUsPopUp", HomeRateUsPrefab);
            Resources.RegisterPrefab("BlockLayer", HomeBlockLayerPrefab);
            Resources.RegisterPrefab("BlockLayer2", HomeBlockLayerPrefab);
        }

        /// <summary>HomePage: HomePageManager, its world objects and its buttons under the "Canvas".</summary>
        static void HomePage()
        {
            B.Camera();
            // Most buttons target the HomePageManager. The store button targets the
            // CommUIButtonController on the same object.
            GameObject managerGo = B.Go("HomePageManager", null, typeof(HomePageManager), typeof(CommUIButtonController));
            HomePageManager m = managerGo.GetComponent<HomePageManager>();
            CommUIButtonController comm = managerGo.GetComponent<CommUIButtonController>();
            m.androidPrivacyUrl = "http://www.gamestudio.example/privacy.html";

            // Neither sprite gets a collider, so taps never hit them. The river starts inactive,
            // so showing it needs a SetActive(true) elsewhere.
            m.bg = B.Sprite("bg", null, 0, 0, 20, 15, false).GetComponent<SpriteRenderer>();
            m.river = B.Sprite("river", null, 0, -3, 20, 2, false);
            m.river.SetActive(false);
            m.mainAnimation = B.Go("mainAnimation", null, typeof(Armature)).GetComponent<Armature>();
            m.logoPartical = B.Particle("logoPartical").transform;
            m.tuPartical = B.Particle("tuPartical");
            m.ponyPartical = B.Particle("ponyPartical");

            // B.Canvas also creates an EventSystem, which Unity's UI needs before these buttons
            // receive clicks.
            GameObject canvas = B.Canvas();
            canvas.tag = "Canvas";
            m.logo = B.Ui("logo", canvas, 0, 200, 400, 200, typeof(RawImage), typeof(LogoController));

            // Only the play button is built without a UIEffect; it gets a particle child instead.
            m.btnPlay = HomeButton("btnPlay", canvas, m, "OnClickPlay", 0, -200, false);
            B.Particle("playParticle", m.btnPlay.gameObject);
            m.btnPrivacy = HomeButton("btnPrivacy", canvas, m, "OnClickPrivacy", -450, 330, true);
            m.btnReset = HomeButton("btnReset", canvas, m, "OnClickReset", -450, -330, true);
            m.btnRateUs = HomeButton("btnRateUs", canvas, m, "OnClickRateus", 450, 330, true);
            m.btnStore = HomeButton("btnStore", canvas, comm, "OnClickStore", 450, -330, true);
            // The more-games button wires itself (MoreGameButton.Start adds its OnClick).
            m.btnMore = HomeButton("btnMore", canvas, null, null, 330, -330, true);
            m.btnMore.gameObject.AddComponent<MoreGameButton>();
        }

        /// <summary>A RawImage button wired to target.method, with a UIEffect that HomePageManager shows itself.</summary>
        static RawImage HomeButton(string name, GameObject parent, Object target, string method, float x, float y, bool effect)
        {
            // The RawImage is returned because the manager's button fields hold RawImage, not
            // Button.
            GameObject go = B.Ui(name, parent, x, y, 100, 100, typeof(RawImage), typeof(Button));
            if (method != null) go.GetComponent<Button>().onClick.AddPersistentCall(target, method);
            if (effect) go.AddComponent<UIEffect>().autoShow = false;
            return go.GetComponent<RawImage>();
        }

        /// <summary>ConfirmPopUp / RestartPopUp / ReteUsSecondPopUp: a mask, a panel with the text and Yes / No.</summary>
        static void HomeConfirmPrefab(GameObject root)
        {
            // The root gets its RectTransform before any child is parented, so it acts as a UI
            // element in whatever canvas it is instantiated under.
            root.AddComponent<RectTransform>();
            ConfirmPopUpController c = root.AddComponent<ConfirmPopUpController>();
            // A 2048-square mask centred on the root covers a 1024 x 768 canvas with room to
            // spare.
            c.mask = B.Ui("mask", root, 0, 0, 2048, 2048, typeof(Image)).GetComponent<Image>();
            c.container = (RectTransform)B.Ui("container", root, 0, 0, 600, 400).transform;
            c.txtInfo = B.Ui("txtInfo", c.container.gameObject, 0, 80, 500, 150, typeof(Text)).GetComponent<Text>();
            // Persistent calls bind by string, so "OnClickYES" and "OnClickNO" must match the
            // controller's method names exactly.
            B.Button("btnYes", c.container.gameObject, c, "OnClickYES", -120, -120);
            B.Button("btnNo", c.container.gameObject, c, "OnClickNO", 120, -120);
        }

        /// <summary>RateUsPopUp: mask, panel, Rate / Not now (the feedback question) / Close.</summary>
        static void HomeRateUsPrefab(GameObject root)
        {
            root.AddComponent<RectTransform>();
            RateUsPopUp p = root.AddComponent<RateUsPopUp>();
            p.mask = B.Ui("mask", root, 0, 0, 2048, 2048, typeof(Image)).GetComponent<Image>();
            p.container = (RectTransform)B.Ui("container", root, 0, 0, 600, 500).transform;
            p.bg = B.Ui("bg", p.container.gameObject, 0, 0, 600, 500, typeof(Image)).GetComponent<Image>();
            // B.Button returns the Button; GetComponent<Image> fetches the Image it added on the
            // same object.
            p.btnRateus = B.Button("btnRateus", p.container.gameObject, p, "OnClickRateUs", 0, -50).GetComponent<Image>();
            p.btnNotNow = B.Button("btnNotNow", p.container.gameObject, p, "OnClickWhy", 0, -170).GetComponent<Image>();
            // In the 600 x 500 panel, whose half-extents are 300 and 250, (260, 210) puts Close
            // near the top-right corner.
            p.btnClose = B.Button("btnClose", p.container.gameObject, p, "Close", 260, 210).GetComponent<Image>();
        }

        /// <summary>BlockLayer / BlockLayer2: a full-screen raycast blocker on its own canvas, over the others.</summary>
        static void HomeBlockLayerPrefab(GameObject root)
        {
            RectTransform rt = root.AddComponent<RectTransform>();
            rt.sizeDelta = new Vector2(4096, 4096);   // the whole canvas, past the screen's edges where the host lays out off-screen items
            // This is the screen's centre; at 1024 x 768 it is (512, 384), the position B.Canvas
            // gives its canvases.
            rt.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // Order 100 draws this canvas, and puts it first for raycasts, over canvases left at
            // the default order 0.
            root.AddComponent<Canvas>().sortingOrder = 100;
            // Fully transparent but still a raycast target by default, so it swallows clicks
            // without being seen.
            root.AddComponent<Image>().color = new Color(0, 0, 0, 0);
            root.AddComponent<BlockLayer>();
        }
    }
}
