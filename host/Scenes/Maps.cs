using Bone2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The map scenes: "MapPageChoose" (the two stages and the props), "MapPage" (the two choices) and
    /// "MapPage3016" (the horses). Stage and role objects are world colliders (tapped through the camera);
    /// buttons, props and horses are UI objects (clicked through the pointer).
    /// </summary>
    public static partial class GameScenes
    {
        static partial void RegisterMaps()
        {
            SceneManager.RegisterScene("MapPageChoose", MapPageChoose);
            SceneManager.RegisterScene("MapPage", MapPage);
            SceneManager.RegisterScene("MapPage3016", MapPage3016);
        }

        /// <summary>Camera, "Canvas" (tag Canvas) and the page manager object with its CommUIButtonController. The canvas
        /// is a camera canvas scaled to fill the camera's view (a canvas unit a screen pixel), so its stage colliders and
        /// the popups over them meet on screen.</summary>
        static GameObject MapBase(System.Type manager, out GameObject canvas)
        {
            B.Camera();
            GameObject m = B.Go("PageManager", null, manager, typeof(CommUIButtonController));
            canvas = B.Canvas();
            canvas.tag = "Canvas";
            canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            canvas.transform.position = Vector3.zero;
            canvas.transform.localScale = Vector3.one * (2 * 5f / 768);
            return m;
        }

        /// <summary>The top bar every map has, under the top edge: sound toggle, home, more games and store wait above
        /// the screen for the UI controller to drop them to 60 below the edge.</summary>
        static void MapTopBar(GameObject canvas, CommUIButtonController comm, out Toggle sound, out RectTransform home, out RectTransform more, out RectTransform store)
        {
            GameObject top = B.Ui("Top_Anchor", canvas, 0, 384);
            GameObject s = B.Ui("btnSound", top, 300, 100, 100, 100, typeof(Image), typeof(Toggle));
            sound = s.GetComponent<Toggle>();
            home = (RectTransform)B.Button("btnHome", top, comm, "OnClickHomeButton", -450, 100).transform;
            more = (RectTransform)B.Button("btnMoregame", top, null, null, 180, 100).transform;
            more.gameObject.AddComponent<MoreGameButton>();
            store = (RectTransform)B.Button("btnStore", top, comm, "OnClickStore", 420, 100).transform;
        }

        static GameObject MapEmpty(string name, GameObject parent, bool active = true)
        {
            GameObject go = B.Ui(name, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>MapPageChoose: a scroll view whose content holds stages "1" and "2" (SpriteTouch) and props "4", "5" (ToolIconButton).</summary>
        static void MapPageChoose()
        {
            GameObject canvas;
            GameObject mgo = MapBase(typeof(MapPageManagerChoose), out canvas);
            MapPageManagerChoose m = mgo.GetComponent<MapPageManagerChoose>();

            GameObject scroll = B.Ui("ScrollView", canvas, 0, 0, 1024, 768, typeof(ScrollRect));
            scroll.GetComponent<ScrollRect>().enabled = false;
            GameObject viewport = B.Ui("Viewport", scroll, 0, 0, 1024, 768);
            GameObject content = B.Ui("Content", viewport, 0, 0, 1024, 2000);

            MapPageViewControllerChoose view = B.Go("MapView", null, typeof(MapPageViewControllerChoose)).GetComponent<MapPageViewControllerChoose>();
            view.content = content.transform;
            view.choosePartical = MapEmpty("choosePartical", content, false);
            view.morph31 = MapEmpty("morph31", content, false);
            // Stages: child 0 is the cart the intro drops in; the collider is what a tap hits. Stages and props sit below
            // the screen until the intro scrolls the content up 700; then it drifts between 1 and 699.
            string[] stages = { "1", "2" };
            for (int i = 0; i < stages.Length; i++)
            {
                GameObject st = B.Ui(stages[i], content, -200 + 400 * i, -500, 200, 200, typeof(Image), typeof(BoxCollider2D), typeof(SpriteTouch));
                st.GetComponent<BoxCollider2D>().size = new Vector2(200, 200);
                SpriteTouch touch = st.GetComponent<SpriteTouch>();
                touch.layerMask = -1;
                touch.enabled = false;
                st.GetComponent<Image>().raycastTarget = false;
                B.Ui("cart", st, 0, 0, 150, 150, typeof(Image)).GetComponent<Image>().raycastTarget = false;
            }
            // Props: name minus 3 is the armature animation; child 0's name the one that follows.
            string[] props = { "4", "5" };
            for (int i = 0; i < props.Length; i++)
            {
                GameObject p = B.Ui(props[i], content, -400 + 800 * i, -600, 150, 150, typeof(Image), typeof(ToolIconButton));
                p.GetComponent<ToolIconButton>().enabled = false;
                B.Go("0", p, typeof(Armature));
            }

            MapUIControllerChoose ui = B.Go("MapUI", canvas, typeof(MapUIControllerChoose)).GetComponent<MapUIControllerChoose>();
            RectTransform more;
            MapTopBar(canvas, mgo.GetComponent<CommUIButtonController>(), out ui.btnSound, out ui.btnHome, out more, out ui.btnStore);
            ui.btnMoregame = more;

            m.viewController = view;
            m.uiController = ui;
        }

        /// <summary>MapPage: the background, the two choices "Common" (Choose, Level1) and "Rainbow" (Choose2, Level3).</summary>
        static void MapPage()
        {
            GameObject canvas;
            GameObject mgo = MapBase(typeof(MapPageManager), out canvas);
            MapPageManager m = mgo.GetComponent<MapPageManager>();

            MapPageViewController view = B.Go("MapView", null, typeof(MapPageViewController)).GetComponent<MapPageViewController>();
            view.container = view.transform;
            view.bg = B.Sprite("bg", view.gameObject, 0, 0, 20, 15, false).GetComponent<SpriteRenderer>();
            view.bling = MapEmpty("bling", canvas, false).AddComponent<Image>();
            view.dropCorn = B.Ui("dropCorn", canvas, 0, -250, 200, 100, typeof(Image));
            view.chooseStart = B.Particle("chooseStart", view.gameObject);
            view.choosePartical = MapEmpty("choosePartical", canvas, false);

            view.Commom = B.Ui("Commom", canvas, -200, 0, 300, 300).transform;
            view.Rainbow = B.Ui("RainbowChoice", canvas, 200, 0, 300, 300).transform;
            Button common = B.Button("Common", view.Commom.gameObject, null, null, 0, 600);
            common.onClick.AddPersistentCall(view, "Choose", common.gameObject);
            Button rainbow = B.Button("Rainbow", view.Rainbow.gameObject, null, null, 0, 600);
            rainbow.onClick.AddPersistentCall(view, "Choose2", rainbow.gameObject);
            view.commomsprite = common.transform;
            view.rainbowsprite = rainbow.transform;
            view.buttons = new Transform[] { common.transform, rainbow.transform };

            MapUIController ui = B.Go("MapUI", canvas, typeof(MapUIController)).GetComponent<MapUIController>();
            RectTransform more;
            MapTopBar(canvas, mgo.GetComponent<CommUIButtonController>(), out ui.btnSound, out ui.btnHome, out more, out ui.btnStore);
            ui.btnMoregame = more;

            m.viewController = view;
            m.uiController = ui;
        }

        /// <summary>
        /// MapPage3016: five horses "horse1".."horse5" (UITouchScale, onTouchClick -> Choose), the roles under
        /// "Roles" (world colliders; child 0 the egg armature, child 1 the unlocked pony) picked by the
        /// SpriteLayerInputManager (onClick -> OnClick), and the stage buttons under "Buttons".
        /// </summary>
        static void MapPage3016()
        {
            GameObject canvas;
            GameObject mgo = MapBase(typeof(MapPageManager3016), out canvas);
            MapPageManager3016 m = mgo.GetComponent<MapPageManager3016>();

            MapPageViewController3016 view = B.Go("MapView", null, typeof(MapPageViewController3016)).GetComponent<MapPageViewController3016>();
            view.container = view.transform;
            view.bg = B.Sprite("bg", view.gameObject, 0, 0, 20, 15, false).GetComponent<SpriteRenderer>();
            view.choosePartical = MapEmpty("choosePartical", canvas, false);

            GameObject roles = B.Go("Roles", view.gameObject);
            view.rolesContainer = roles.transform;
            for (int i = 0; i < 5; i++)
            {
                GameObject role = B.Sprite("role" + (i + 1), roles, -4 + 2 * i, -2, 1.5f, 1.5f);
                Armature egg = B.Go("egg", role, typeof(Armature)).GetComponent<Armature>();
                egg.anims = new[] { "1standby", "2work1" };
                B.Go("pony", role, typeof(SpriteRenderer)).SetActive(false);
            }
            SpriteLayerInputManager input = B.Go("SpriteLayerInputManager", null, typeof(SpriteLayerInputManager)).GetComponent<SpriteLayerInputManager>();
            input.onClick.AddPersistentCall(view, "OnClick");

            GameObject buttons = B.Ui("Buttons", canvas, 0, 0, 600, 600);
            for (int i = 0; i < 5; i++) B.Ui("step" + i, buttons, -240 + 120 * i, -200, 100, 100, typeof(Image), typeof(UITouchScale));
            buttons.SetActive(false);
            view.buttonsParent = buttons.transform;

            // x where the intro leaves them: horse1, 4 jump or move to x -207, horse2 drops at 202, horse3 stays, horse5 moves to 202
            float[] xs = { -400, 202, 0, -400, 400 };
            view.horse = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                GameObject h = B.Ui("horse" + (i + 1), canvas, xs[i], 0, 150, 150, typeof(Image), typeof(UITouchScale));
                UITouchScale t = h.GetComponent<UITouchScale>();
                t.enabled = false;
                t.onTouchClick.AddPersistentCall(view, "Choose", h);
                view.horse[i] = h;
            }

            MapUIController3016 ui = B.Go("MapUI", canvas, typeof(MapUIController3016)).GetComponent<MapUIController3016>();
            MapTopBar(canvas, mgo.GetComponent<CommUIButtonController>(), out ui.btnSound, out ui.btnHome, out ui.btnMoregame, out ui.btnStore);

            m.viewController = view;
            m.uiController = ui;
        }
    }
}
