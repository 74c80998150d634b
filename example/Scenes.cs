/*
 * Registers every scene with Engine under a fixed index and builds each scene's objects in code
 * when it loads. The indexes are 0 title, 1 stage select, 2 to 23 for stages 1 to 22, 24 tutorial,
 * 25 ending and 26 the additive manager scene. Stage n always sits at index n + 1, and the select
 * buttons load by the same rule. Every builder runs through Add, which clears Hud unless the scene
 * is additive, reports the load through Phone.Say, then builds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The build's scene list and the menu scenes.
    static class Scenes
    {
        /// <summary>
        /// Index of the additive scene that holds AudioManager and the back-button object, placed
        /// after the ending's 25.
        /// </summary>
        public const int ManagerSceneIndex = 26;

        public static void Register()
        {
            Add(ManagerSceneIndex, "ManagerScene", ManagerScene, additive: true);
            Add(0, "Title", Title);
            Add(1, "StageSelect", Select);
            for (int stage = 1; stage <= 22; stage++)
            {
                // A for loop shares one stage variable across iterations, so each lambda must
                // capture its own copy; without it every stage scene would see 23, the value left
                // after the loop.
                int number = stage;
                // The boss or normal builder is chosen when the scene loads: stage 1 becomes index
                // 2 named Stage1, stage 22 becomes index 23 named Stage22.
                Add(stage + 1, "Stage" + stage, () => { if (Bosses.IsBoss(number)) Bosses.Build(number); else Stages.Build(number); });
            }
            Add(24, "Tutorial", Stages.Tutorial);
            Add(25, "Ending", Ending);
        }

        static void Add(int index, string name, Action build, bool additive = false) =>
            Engine.RegisterScene(index, name, () =>
            {
                // Only the manager scene is additive, so it leaves Hud's entries from the scene
                // beside it in place; every other scene clears them before building.
                if (!additive) Hud.Clear();
                Phone.Say($"load {index} {name}");
                build();
            });

        // One blank clip per name in AUDIO, BGM and SE apart.
        static void ManagerScene()
        {
            // Reflects over AUDIO's public fields, pairing each field name with a one-sample mono
            // 44100 Hz clip named after the field's string value, the name AudioManager.FindClip
            // later matches. The field name's prefix then sorts each clip into BGM or SE; a field
            // starting with neither lands in no list.
            var names = typeof(AUDIO).GetFields().Select(f => (f.Name, clip: AudioClip.Create((string)f.GetValue(null), 1, 1, 44100, false))).ToList();
            Build.Add<AudioManager>(Build.Obj("AudioManager", null, 0f, 0f), new
            {
                BGM = names.Where(n => n.Name.StartsWith("BGM_")).Select(n => n.clip).ToList(),
                SE = names.Where(n => n.Name.StartsWith("SE_")).Select(n => n.clip).ToList(),
            });
            Build.Obj("AndroidBackButtonManager", null, 0f, 0f).AddComponent<AndroidBackButtonManager>();
        }

        static void Title()
        {
            Build.MainCamera();
            var cloud = Build.Asset<BackgroundCloudData>(new { minHeight = 5.5f, maxHeight = 8.5f, minScale = 0.5f, maxScale = 1.5f });
            for (int i = 0; i < 3; i++)
                Hud.Watch("cloud", Build.Add<BackgroundCloud>(Build.Art("Cloud" + i, null, 0f, 7f, 3f, 1.5f), new { data = cloud }));
            var canvas = Build.Ui("Canvas", null).transform;
            var start = Build.Ui("StartButton", canvas, 0f, -200f);
            start.AddComponent<Image>();
            Build.Text("StartLabel", start.transform, "スタート");
            var manager = Build.Add<TitleManager>(Build.Obj("TitleManager", null, 0f, 0f), new { BlackPanel = Build.BlackPanel(canvas) });
            Hud.Button("start", start, manager.PushButtonStart);
        }

        static void Select()
        {
            Build.MainCamera();
            var canvas = Build.Ui("Canvas", null).transform;
            var subTitle = Build.Text("SubTitle", canvas);
            var view = Build.Ui("StageButtonScroll", canvas);
            ((RectTransform)view.transform).sizeDelta = new Vector2(1600f, 300f);
            Hud.scroll = view.AddComponent<ScrollRect>();
            var content = Build.Ui("Content", view.transform);
            var gold = Build.Rgb(1f, 0.85f, 0f);
            // Stays null until the end of this method; the button lambdas read it only when
            // pressed, by which time it holds the StageSelectManager.
            StageSelectManager manager = null;
            var buttons = new GameObject[23];
            for (int i = 0; i < buttons.Length; i++)
            {
                // Holders are 200 apart from x 100: holder 1 sits at 100 and holder 23 at 4500.
                var holder = Build.Ui("Holder" + (i + 1), content.transform, 100f + 200f * i);
                var button = buttons[i] = Build.Ui(i < 22 ? "Stage" + (i + 1) : "Tutorial", holder.transform);
                button.AddComponent<Image>();
                int stage = i + 1;
                // The 23rd slot is the tutorial, which loads scene 24 and, being last, ends the
                // loop before it gets a number label, a CheckButton or a stageButtons entry.
                if (stage == 23)
                {
                    Hud.Button("tutorial", button, () => { manager.PushButtonStageFunc1(24); manager.PushButtonStageFunc2("チュートリアル"); });
                    break;
                }
                var number = Build.Ui("Number", button.transform).AddComponent<Text>();
                number.text = stage.ToString();
                bool boss = Bosses.IsBoss(stage);
                // Only boss stages get a symbol; for the rest it stays null.
                var symbol = boss ? Build.Image("SpecialClearSymbol", button.transform, Color.white) : null;
                // Stages 1 to 21 get CheckButton, while stage 22 gets CheckButtonUraBoss with no
                // boss flag and no number text.
                if (stage < 22)
                    Build.Add<CheckButton>(holder, new { isBossStage = boss, myStageNumber = stage, colorSpecialClear = gold, GameObjectButton = button, TextButtonNumber = number, GameObjectSpecialClearSymbol = symbol });
                else
                    Build.Add<CheckButtonUraBoss>(holder, new { myStageNumber = stage, colorSpecialClear = gold, GameObjectButton = button, GameObjectSpecialClearSymbol = symbol });
                // A stage counts as specially cleared when a color equals gold: the symbol's on
                // boss stages, the number's otherwise.
                Hud.stageButtons.Add((stage, button, boss ? () => symbol.color == gold : () => number.color == gold));
                Hud.Button("stage " + stage, button, () => { manager.PushButtonStageFunc1(stage + 1); manager.PushButtonStageFunc2(Stages.SubTitle(stage)); });
            }
            var start = Build.Ui("StartButton", canvas, 0f, -300f);
            start.AddComponent<Image>();
            Hud.Button("start", start, () => manager.PushButtonStart());
            // contentSizeDeltaX is the content width beyond the 1600-wide view: 200 * 23 - 1600 =
            // 3000.
            manager = Build.Add<StageSelectManager>(Build.Obj("StageSelectManager", null, 0f, 0f), new
            {
                BlackPanel = Build.BlackPanel(canvas),
                TextSubTitle = subTitle,
                GameObjectButtonStart = start,
                colorPushedButton = Build.Rgb(1f, 0.6f, 0.2f),
                colorCanPushButton = Color.white,
                contentSizeDeltaX = 200f * buttons.Length - 1600f,
                RectTransStageButtonScroll = (RectTransform)view.transform,
                ScrollStageButton = Hud.scroll,
                arrayGameObjectButtonStage = buttons,
            });
        }

        static void Ending()
        {
            Build.MainCamera();
            Build.Art("Ground", null, 0f, -0.5f, 20f, 1f);
            // The walker starts at x -11, left of the camera's view.
            var hero = Build.Art("Hero", null, -11f, Stages.Stand, 1f, 1.2f);
            Hud.Watch("walker", hero.transform);
            var canvas = Build.Ui("Canvas", null).transform;
            Build.Add<EndingManager>(Build.Obj("EndingManager", null, 0f, 0f), new
            {
                BlackPanel = Build.BlackPanel(canvas),
                secFadeInAndOut = 1f,
                secMoveToScreenOutsideRight = 20f,
                TextSubTitle = Build.Text("SubTitle", canvas),
                TextSentence = Build.Text("Sentence", canvas),
                TextFinish = Build.Text("Finish", canvas),
                arrayStringSubTitle = new[] { "ぼうけんのおわり", "そして", "ありがとう" },
                arrayStringSentence = new[] { "ヒーローは すべての ボスを たおした", "ふたつの だいざの あいだに へいわが もどった", "さいごまで あそんでくれて ありがとう" },
                secTextFadeInAndOut = 1.5f,
                secInterval = 2f,
                TransPlayer = hero.transform,
                TransLeftFoot = Build.Art("LeftFoot", hero.transform, -0.25f, -0.6f, 0.3f, 0.2f).transform,
                TransRightFoot = Build.Art("RightFoot", hero.transform, 0.25f, -0.6f, 0.3f, 0.2f).transform,
                angleWalkLeftFoot = new Vector3(0f, 0f, 20f),
                angleWalkRightFoot = new Vector3(0f, 0f, -20f),
                secFootTween = 0.25f,
            });
        }
    }
}
