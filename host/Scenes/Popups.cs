/*
 * Builds the popup, message, indicator and particle prefabs that Resources hands out by name:
 * RegisterPopups gives it one builder per name, and each builder receives the root GameObject and
 * fills it with a controller and child objects. Most popups go through PopupFrame for their Mask
 * and Container children, then store those in the controller's mask and container fields. The
 * three share popups store their fields by reflection because one builder serves three controller
 * types, while the other builders assign typed fields directly. Buttons reach their controller's
 * handlers by method name, so a handler and the string naming it must stay in step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The share, menu, message, tip and indicator prefabs (what Unity's prefab assets would hold).</summary>
    public static partial class GameScenes
    {
        static partial void RegisterPopups()
        {
            Resources.RegisterPrefab("SharePopUp", root => SharePrefab(root, typeof(SharePopUp)));
            // The same builder serves all three share names; only the controller type added to the
            // root differs.
            Resources.RegisterPrefab("SharePopUp_1", root => SharePrefab(root, typeof(shareAddClose)));
            Resources.RegisterPrefab("SharePopUp1", root => SharePrefab(root, typeof(shareAddClose1)));
            Resources.RegisterPrefab("MenuPopup", MenuPopupPrefab);
            Resources.RegisterPrefab("CongratulationPopUp", CongratulationPopUp);
            Resources.RegisterPrefab("GameTipAlertPop", GameTipAlertPop);
            Resources.RegisterPrefab("CountDownClock", CountDownClockPrefab);
            Resources.RegisterPrefab("PresentPopup", PresentPopup);
            Resources.RegisterPrefab("TapIndicator", root => B.Go("Hand", root, typeof(SpriteRenderer)));
            Resources.RegisterPrefab("LeanIndicator", root => B.Go("Arrow", root, typeof(SpriteRenderer)));
            // Particle2DUGUI goes on the root itself, while the particle built by B.Particle is a
            // child named "Stars".
            Resources.RegisterPrefab("UGUIStar", root => { root.AddComponent<Particle2DUGUI>(); B.Particle("Stars", root); });
            Resources.RegisterPrefab("EatParticle", root => root.AddComponent<ParticleSystem>());
            // Send and receive bubbles share one builder, so they have the same children and
            // layout.
            Resources.RegisterPrefab("MessageSend", MessageBox);
            Resources.RegisterPrefab("MessageRecieve", MessageBox);
        }

        /// <summary>The root as a UI object with a mask and a container, as the popups read them.</summary>
        static (Image mask, RectTransform container) PopupFrame(GameObject root)
        {
            root.AddComponent<RectTransform>();
            Image mask = B.Ui("Mask", root, 0, 0, 2048, 2048, typeof(Image)).GetComponent<Image>();
            RectTransform container = (RectTransform)B.Ui("Container", root, 0, 0, 600, 500).transform;
            return (mask, container);
        }

        /// <summary>SharePopUp / shareAddClose / shareAddClose1: same fields, same buttons.</summary>
        static void SharePrefab(GameObject root, Type controller)
        {
            var (mask, container) = PopupFrame(root);
            // AddComponent(Type) returns a Component; the cast throws InvalidCastException if the
            // type passed in is not a MonoBehaviour.
            MonoBehaviour c = (MonoBehaviour)root.AddComponent(controller);
            RectTransform photoIn = (RectTransform)B.Ui("PhotoIn", container.gameObject, 0, 0, 40, 40, typeof(Image)).transform;
            RawImage pic = B.Ui("Pic", photoIn.gameObject, 0, 0, 100, 100, typeof(RawImage), typeof(AspectRatioFitter)).GetComponent<RawImage>();
            string[] methods = { "OnClickClose", "OnClickDown", "OnClickFB", "OnClickTwitter", "OnClickEmail", "OnClickIns" };
            for (int i = 0; i < methods.Length; i++)
                B.Button(methods[i].Substring(7), container.gameObject, c, methods[i], -250 + 100 * i, -200);
            // GetField with no binding flags finds only public fields; if the controller has no
            // public field with this name it returns null and SetValue throws, and a field of
            // another type makes SetValue throw ArgumentException.
            controller.GetField("mask").SetValue(c, mask);
            controller.GetField("container").SetValue(c, container);
            controller.GetField("pic").SetValue(c, pic);
            controller.GetField("photoIn").SetValue(c, photoIn);
        }

        static void MenuPopupPrefab(GameObject root)
        {
            var (mask, container) = PopupFrame(root);
            MenuPopup p = root.AddComponent<MenuPopup>();
            p.mask = mask;
            p.container = container;
            p.bg = B.Sprite("Bg", root, 0, 0, 1, 1, false);
            Camera cam = B.Go("CaptureCamera", root, typeof(Camera)).GetComponent<Camera>();
            cam.orthographic = true;
            // An orthographic size of 5 makes the camera's view 10 world units tall.
            cam.orthographicSize = 5;
            cam.transform.localPosition = new Vector3(0, 0, -10);
            p.screenCaptureRect = B.Go("ScreenCapture", root, typeof(ScreenCaptureRect)).GetComponent<ScreenCaptureRect>();
            p.screenCaptureRect.renderCamera = cam;
            // Screen.width and Screen.height are read once, when the prefab is built, and divided
            // by 100: a 1024 by 768 screen gives (10.24, 7.68).
            p.screenCaptureRect.captureSize = new Vector2(Screen.width, Screen.height) / 100f;
            // Unlike the share prefabs, this menu gets no Ins button.
            B.Button("Close", container.gameObject, p, "OnClickClose", 250, 200);
            B.Button("Down", container.gameObject, p, "OnClickDown", -200, -200);
            B.Button("FB", container.gameObject, p, "OnClickFB", -100, -200);
            B.Button("Twitter", container.gameObject, p, "OnClickTwitter", 0, -200);
            B.Button("Email", container.gameObject, p, "OnClickEmail", 100, -200);
        }

        static void CongratulationPopUp(GameObject root)
        {
            var (mask, container) = PopupFrame(root);
            CongratulationPopUpController c = root.AddComponent<CongratulationPopUpController>();
            c.mask = mask;
            c.container = container;
            c.txtInfo = B.Ui("Info", container.gameObject, 0, 100, 500, 100, typeof(Text)).GetComponent<Text>();
            // The full-size mask gets its own Button, so a tap outside the container's Yes and No
            // buttons goes to OnClickScreen.
            mask.gameObject.AddComponent<Button>().onClick.AddPersistentCall(c, "OnClickScreen");
            B.Button("Yes", container.gameObject, c, "OnClickYES", -100, -150);
            B.Button("No", container.gameObject, c, "OnClickNO", 100, -150);
        }

        static void GameTipAlertPop(GameObject root)
        {
            var (mask, container) = PopupFrame(root);
            GameTipPopUpController c = root.AddComponent<GameTipPopUpController>();
            c.mask = mask;
            c.container = container;
            c.word = B.Ui("Word", container.gameObject, 0, 50, 500, 200, typeof(Text)).GetComponent<Text>();
            B.Button("Close", container.gameObject, c, "OnClickClose", 250, 200);
        }

        static void CountDownClockPrefab(GameObject root)
        {
            // This prefab skips PopupFrame and has no Container; its Mask is built but not handed
            // to any controller field.
            root.AddComponent<RectTransform>();
            B.Ui("Mask", root, 0, 0, 2048, 2048, typeof(Image));
            Bone2D.Armature clock = B.Go("Clock", root, typeof(Bone2D.Armature)).GetComponent<Bone2D.Armature>();
            // anims, animLengths and animLoops are matched by index: "1standby" lasts 1 and loops,
            // "2work" lasts 3 and plays once.
            clock.anims = new[] { "1standby", "2work" };
            clock.animLengths = new[] { 1f, 3f };
            clock.animLoops = new[] { true, false };
            root.AddComponent<CountDownClock>();
        }

        static void PresentPopup(GameObject root)
        {
            var (mask, container) = PopupFrame(root);
            PresentPopupController p = root.AddComponent<PresentPopupController>();
            p.mask = mask;
            p.container = container;
            GameObject c = container.gameObject;
            p.bg = B.Ui("Bg", c, 0, 0, 600, 500, typeof(Image)).GetComponent<Image>();
            p.content = B.Ui("Content", c).transform;
            p.animArmature = B.Go("Boxes", p.content.gameObject, typeof(Bone2D.Armature)).GetComponent<Bone2D.Armature>();
            p.animArmature.anims = new[] { "1jump" };
            for (int i = 0; i < 3; i++)
            {
                // The three boxes sit at x = -200, 0 and 200 (i = 0, 1, 2) under the jumping
                // armature, and each carries its own armature that plays "1open".
                GameObject box = B.Ui("Box" + i, p.animArmature.gameObject, -200 + 200 * i, 0, 150, 150, typeof(Image), typeof(UITouchScale));
                B.Go("Anim", box, typeof(Bone2D.Armature)).GetComponent<Bone2D.Armature>().anims = new[] { "1open" };
            }
            p.rewardDisplay = B.Ui("Reward", c, 0, 0, 200, 200, typeof(Image)).GetComponent<Image>();
            // With raycastTarget off, the reward image is left out of UI raycasts, so pointer hits
            // over it pass on to the graphics below.
            p.rewardDisplay.raycastTarget = false;
            p.chooseTitle = (RectTransform)B.Ui("ChooseTitle", c, 0, 200).transform;
            // Both titles get the same position, so they overlap whenever both are active.
            p.getTitle = (RectTransform)B.Ui("GetTitle", c, 0, 200).transform;
            // Two present entries, levels "1" and "2", each using the same string for its id and
            // its image.
            p.datas = new[]
            {
                new PresentPopupController.Data { lv = "1", id = "present_1", img = "present_1" },
                new PresentPopupController.Data { lv = "2", id = "present_2", img = "present_2" },
            };
            B.Button("Close", c, p, "OnClickClose", 250, 200);
        }

        /// <summary>MessageSend / MessageRecieve: a bubble with its head icon and text.</summary>
        static void MessageBox(GameObject root)
        {
            // The bubble root is 500 by 100, and it gets its RectTransform before any child is
            // added.
            root.AddComponent<RectTransform>().sizeDelta = new Vector2(500, 100);
            B.Ui("HeadIcon", root, -220, 0, 60, 60, typeof(Image));
            GameObject bg = B.Ui("TextBG", root, 40, 0, 400, 80, typeof(Image));
            B.Ui("Text", bg, 0, 0, 380, 70, typeof(Text));
            root.AddComponent<NewMessageBox>();
        }
    }
}
