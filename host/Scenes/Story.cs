using Bone2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// "StoryPage": StoryPageManager with the summary display (captions and their voices, SkipNextBtn), the
    /// skip button, and the dialogue story (StoryPage1.LevelStartStory, inactive until StartStory) reading
    /// Resources/Story/StoryPage1.csv, with its caption box (BottomText).
    /// </summary>
    public static partial class GameScenes
    {
        static partial void RegisterStory()
        {
            SceneManager.RegisterScene("StoryPage", StoryPage);
        }

        static void StoryPage()
        {
            B.Camera();
            StoryPageManager m = B.Go("StoryPageManager", null, typeof(StoryPageManager)).GetComponent<StoryPageManager>();
            m.gameView = B.Go("GameView").transform;

            // The canvas carries StoryUIController and the level UI controller the dialogue story reaches.
            GameObject canvas = B.Canvas("Canvas");
            canvas.tag = "Canvas";
            GameObject hand = B.Ui("HandUITip", canvas, 0, 0, 100, 100, typeof(Image));
            hand.GetComponent<Image>().raycastTarget = false;
            hand.SetActive(false);
            B.Ui("HandClickTip", canvas, 0, 0, 100, 100, typeof(Image)).SetActive(false);
            GameObject anchor = B.Ui("Right_Top_Anchor", canvas, 450, 330);
            m.btnSkip = B.Button("btnSkip", anchor, m, "OnClickSkip").GetComponent<Image>();
            m.uiController = canvas.AddComponent<StoryUIController>();
            canvas.AddComponent<BaseGameUIController>();

            // Summary display: BG (text, text background, picture strip), FrontBG, SkipNextBtn.
            GameObject sd = B.Ui("SummaryDisplay", canvas, 0, 0, 1024, 768);
            B.Ui("Mask", sd, 0, 0, 1024, 768, typeof(Image));
            GameObject bg = B.Ui("BG", sd, 0, 0, 800, 600, typeof(Image));
            B.Ui("Text", bg, 0, -200, 600, 150, typeof(Text));
            B.Ui("TextBG", bg, 0, -200, 598, 191, typeof(Image));
            GameObject display = B.Ui("Display", B.Ui("DisplayMask", bg, 0, 50, 700, 400), 0, 0, 2800, 400);
            // the strip slides one picture on before every caption: one picture more than captions
            for (int i = 0; i < 4; i++) B.Ui("picture" + (i + 1), display, 700 * i, 0, 700, 400, typeof(Image));
            B.Ui("FrontBG", sd, 0, 0, 1024, 768, typeof(Image));
            B.Ui("SkipNextBtn", sd, 460, -330, 100, 100, typeof(Image), typeof(UITouchScale));
            SummaryDisplayUI summary = sd.AddComponent<SummaryDisplayUI>();
            summary.displayStrings.AddRange(new[] { "A pony lived by the river.", "One day she found a recipe.", "Now it is time to cook!" });
            summary.startSoundPath = "Sounds/story_start";
            summary.soundPath = "Vo/story_";
            summary.typeSoundPath = "Sounds/typing";
            sd.SetActive(false);
            m.prevSmDisplay = summary;

            // The level buttons, over the summary display.
            B.Ui("HomeBtn", canvas, -450, 330);
            B.Ui("StoreBtn", canvas, 450, -330);
            B.Button("MoreBtnInGame", canvas, null, null, 330, 330).gameObject.AddComponent<MoreGameButton>();

            // Dialogue story and its caption box.
            GameObject box = B.Ui("BottomText", canvas, 0, -250, 900, 200);
            BottomText bt = box.AddComponent<BottomText>();
            bt.bgImage = B.Ui("bg", box, 0, 0, 900, 200, typeof(Image)).GetComponent<Image>();
            bt.content = (RectTransform)box.transform;
            bt.bottomText = B.Ui("text", box, 0, 0, 800, 150, typeof(Text)).GetComponent<Text>();
            bt.headIcon = B.Ui("headIcon", box, -470, 0, 150, 150, typeof(Image)).GetComponent<Image>();
            bt.btnNext = B.Ui("btnNext", box, 400, 0, 100, 100, typeof(Image), typeof(UITouchScale)).GetComponent<UITouchScale>();

            GameObject story = B.Go("Story", m.gameView.gameObject, typeof(StoryPage1.LevelStartStory));
            B.Go("pony", story, typeof(Armature));
            StoryPage1.LevelStartStory s = story.GetComponent<StoryPage1.LevelStartStory>();
            s.bottomText = bt;
            s.dialogueCsv = Resources.Load<TextAsset>("Story/StoryPage1");
            story.SetActive(false);
        }
    }
}
