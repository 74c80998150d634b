/*
 * Builds each normal stage and the tutorial in code on top of a shared hero setup. Build looks the
 * stage up in Normal. It then calls Hero for the camera, ground, pedestals, hero, punches, hearts
 * and buttons. Next, Enemies fills an EnemyManager whose slots Kinds.Make creates from that kit,
 * and Finish adds the stage manager that the rule selects. Order matters: enemies need the kit,
 * the stage manager needs the enemy manager, and only after that can the enemy manager's and the
 * player's Manager fields point back at it. Hud receives the hero, the watched objects and the
 * button entries along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The hero, its punches and buttons, the enemies, and the fifteen normal stages and the tutorial.
    // The world: the camera looks at x -8.9 to 8.9 and y -1 to 9; the ground's top is y 0.
    static class Stages
    {
        /// <summary>
        /// Stand is the y of the pedestals and of the hero at start, and Fly is the hero's highest
        /// flying height. Away is y -20, far below the view's bottom at -1, where smoke and punches
        /// wait until used.
        /// </summary>
        public const float Stand = 0.6f, Fly = 3f, Away = -20f;

        /// <summary>
        /// Carries what Hero produces on to Enemies, Finish and Tutorial: the player and its
        /// transforms, the black panel, the continue panel and the buttons Finish wires up.
        /// </summary>
        public class Kit
        {
            public Player player;
            public Transform hero, body;
            public Image black;
            public CanvasGroup continuePanel;
            public GameObject back, continueBack, continueButton;
        }

        // (rule, count limit, seconds limit, crystal, enemies: kind, wait, reborn)
        static readonly Dictionary<int, (string rule, int count, float seconds, bool crystal, (string kind, float wait, float reborn)[] enemies)> Normal =
            new Dictionary<int, (string, int, float, bool, (string, float, float)[])>
        {
            // The keys skip 4, 8, 12, 16 and 20 to 22, and Normal[stage] throws
            // KeyNotFoundException for those, so Build and SubTitle's table branch only work for
            // stages that Bosses.IsBoss rejects. Survive rows leave count at 0, exterminate rows
            // leave seconds at 0, and only compound rows set crystal.
            [1] = ("exterminate", 3, 0f, false, new[] { ("RudoruhanaMakka", 1f, 2f), ("RudoruhanaMakka", 4f, 2f) }),
            [2] = ("survive", 0, 20f, false, new[] { ("Oogumananoka", 1f, 3f), ("RudoruhanaMakka", 5f, 3f) }),
            [3] = ("compound", 4, 40f, true, new[] { ("Togemodokin", 1f, 2f), ("RudoruhanaMakka", 3f, 2f) }),
            [5] = ("exterminate", 4, 0f, false, new[] { ("Houdaitatsunoshin", 1f, 3f), ("Rakkauo", 3f, 3f) }),
            [6] = ("survive", 0, 25f, false, new[] { ("Rakkonchu", 1f, 3f), ("BatIce", 2f, 3f) }),
            [7] = ("compound", 5, 40f, true, new[] { ("Usamiminanoka", 1f, 3f), ("Usaminomushi", 3f, 3f) }),
            [9] = ("exterminate", 5, 0f, false, new[] { ("RudoruhanaMassao", 1f, 3f), ("Togemodokin", 2f, 3f) }),
            [10] = ("survive", 0, 30f, false, new[] { ("Houdaitatsunoshin", 1f, 3f), ("Houdaitatsunoshin", 3f, 3f), ("Oogumananoka", 5f, 3f) }),
            [11] = ("compound", 6, 45f, true, new[] { ("Rakkauo", 1f, 3f), ("Rakkonchu", 3f, 3f) }),
            [13] = ("exterminate", 5, 0f, false, new[] { ("BossWorld4NormalStage", 1f, 4f), ("BatIce", 2f, 3f) }),
            [14] = ("survive", 0, 30f, false, new[] { ("Usaminomushi", 1f, 3f), ("RudoruhanaMassao", 3f, 3f) }),
            [15] = ("compound", 6, 45f, true, new[] { ("BossWorld4NormalStage", 1f, 4f), ("Usamiminanoka", 2f, 3f) }),
            [17] = ("exterminate", 8, 0f, false, new[] { ("Oogumananoka", 1f, 3f), ("Rakkonchu", 2f, 3f), ("Usamiminanoka", 3f, 3f) }),
            [18] = ("survive", 0, 35f, false, new[] { ("BatIce", 1f, 3f), ("Houdaitatsunoshin", 2f, 3f), ("RudoruhanaMakka", 3f, 3f), ("Togemodokin", 4f, 3f) }),
            [19] = ("compound", 8, 50f, true, new[] { ("RudoruhanaMassao", 1f, 3f), ("Usaminomushi", 2f, 3f), ("Rakkauo", 3f, 3f) }),
        };

        /// <summary>
        /// Example: stage 2 is survive with 20 seconds, giving ステージ2 20びょう いきのこれ, while compound
        /// stage 3 shows both its count of 4 and its 40 seconds. Any rule other than exterminate or
        /// survive takes the compound text.
        /// </summary>
        public static string SubTitle(int stage) => Bosses.IsBoss(stage) ? $"ステージ{stage} ボス" : Normal[stage].rule switch
        {
            "exterminate" => $"ステージ{stage} てきを {Normal[stage].count}たい たおせ",
            "survive" => $"ステージ{stage} {Normal[stage].seconds}びょう いきのこれ",
            _ => $"ステージ{stage} {Normal[stage].count}たい たおすか {Normal[stage].seconds}びょう いきのこれ",
        };

        public static void Build(int stage)
        {
            var (rule, count, seconds, crystal, enemies) = Normal[stage];
            var kit = Hero();
            // The crystal exists only on compound stages; it is made before the enemies and
            // watched by Hud.
            if (crystal) Hud.Watch("crystal", Example.Build.Add<Crystal>(Example.Build.Art("Crystal", null, -3f, 6.5f, 0.5f, 0.8f)));
            var manager = Enemies(kit, enemies);
            // Survive passes secLimit as an int, so a fractional table value would be truncated,
            // while compound passes the float unchanged. Any rule that is neither exterminate nor
            // survive gets CompoundStageManager, and the cast gives the nested conditional a
            // single result type.
            NormalStageManager stageManager = rule == "exterminate" ? Finish<ExterminateStageManager>(kit, stage, new { objectEnemyManager = manager, countLimit = count })
                : rule == "survive" ? Finish<SurviveStageManager>(kit, stage, new { objectEnemyManager = manager, secLimit = (int)seconds })
                : (NormalStageManager)Finish<CompoundStageManager>(kit, stage, new { objectEnemyManager = manager, countLimit = count, secLimit = seconds });
            // Set only now, because the stage manager needed the enemy manager to exist first.
            Example.Build.Set(manager, "Manager", stageManager);
        }

        public static void Tutorial()
        {
            var kit = Hero();
            // The text goes under the same parent as the black panel.
            var text = Example.Build.Text("TutorialText", kit.black.transform.parent);
            Example.Build.Add<TutorialText>(text.gameObject, new
            {
                secFadeInAndOut = 0.5f,
                intervalFadeOut = 2f,
                arrayTutorialString = new[] { "ひだり と みぎ の ボタンで あるく", "とぶ ボタンで とぶ、もういちど おすと おりる", "パンチは ひだりと みぎへ とぶ", "てきに さわると ハートが へる" },
            });
            // The tutorial uses two fixed enemy slots instead of a table row.
            var manager = Enemies(kit, ("RudoruhanaMakka", 2f, 2f), ("Oogumananoka", 4f, 3f));
            // 23 is the stage value the select screen gives the tutorial button, even though the
            // tutorial scene is index 24. isTutorial can only be set once Finish has returned the
            // manager.
            var tutorial = Finish<TutorialManager>(kit, 23, new { objectEnemyManager = manager });
            tutorial.isTutorial = true;
            Example.Build.Set(manager, "Manager", tutorial);
        }

        // Camera, ground, pedestals, the hero with its feet, nozzles, smoke and buttons, the hearts,
        // both punches, the black panel and the continue panel.
        public static Kit Hero()
        {
            Example.Build.MainCamera();
            Example.Build.Art("Ground", null, 0f, -0.5f, 20f, 1f);
            var leftPedestal = Example.Build.Art("LeftPedestal", null, -6.5f, Stand, 1.2f, 0.3f);
            var rightPedestal = Example.Build.Art("RightPedestal", null, 6.5f, Stand, 1.2f, 0.3f);
            // The hero root starts at the left pedestal's position. Body is its child carrying the
            // physics hit and the Player tag, and the feet hang from the body.
            var hero = Example.Build.Obj("Hero", null, -6.5f, Stand);
            var body = Example.Build.Hit(Example.Build.Art("Body", hero.transform, 0f, 0f, 1f, 1.2f), body: true, tag: "Player");
            GameObject Part(string name, Transform parent, float x, float y, float w, float h) => Example.Build.Art(name, parent, x, y, w, h);
            var leftFoot = Part("LeftFoot", body.transform, -0.25f, -0.6f, 0.3f, 0.2f);
            var rightFoot = Part("RightFoot", body.transform, 0.25f, -0.6f, 0.3f, 0.2f);
            // Smoke waits at Away and stays fully transparent until used.
            var leftSmoke = Part("LeftSmoke", null, 0f, Away, 0.3f, 0.3f);
            var rightSmoke = Part("RightSmoke", null, 0f, Away, 0.3f, 0.3f);
            leftSmoke.GetComponent<SpriteRenderer>().color = rightSmoke.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
            Hud.Watch("smoke", leftSmoke.transform);
            Hud.Watch("smoke", rightSmoke.transform);
            // An empty marker on the body, handed to PunchManager as TransBackPack.
            var backPack = Example.Build.Obj("BackPack", body.transform, 0f, 0f);

            var canvas = Example.Build.Ui("Canvas", null).transform;
            // Heart1 to Heart3, kept in that order in arrayImageHeart.
            var hearts = Enumerable.Range(1, 3).Select(i => Example.Build.Image("Heart" + i, canvas, Color.white)).ToArray();
            // Each button gets an Image. The parent defaults to the canvas, so only the continue
            // panel's two buttons are placed elsewhere.
            GameObject Button(string name, Transform parent = null) { var go = Example.Build.Ui(name, parent ?? canvas); go.AddComponent<Image>(); return go; }
            var left = Button("LeftMoveButton");
            var right = Button("RightMoveButton");
            var punch = Button("PunchButton");
            var fly = Button("FlyAndFallButton");
            var flyImage = Example.Build.Ui("FlyImage", fly.transform);
            var fallImage = Example.Build.Ui("FallImage", fly.transform);
            var back = Button("BackStageSelectButton");

            var punchManager = Example.Build.Obj("PunchManager", null, 0f, 0f);
            GameObject Fist(string name)
            {
                // Fists wait at Away, and their 0.3 scale matches PunchManager's scaleDefault.
                var fist = Example.Build.Hit(Part(name, null, 0f, Away, 0.8f, 0.8f), body: true, tag: "Punch");
                fist.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
                Hud.Watch("punch", fist.transform);
                return fist;
            }
            var rightPunch = Fist("RightPunch");
            var leftPunch = Fist("LeftPunch");
            // Both fists share one PunchManager, but SprRensPunch takes only the right fist's
            // renderer.
            var punches = Example.Build.Add<PunchManager>(punchManager, new
            {
                scaleDefault = new Vector3(0.3f, 0.3f, 1f),
                rateSpeed = 0.05f,
                secChangeScale = 0.15f,
                TransRightPunch = rightPunch.transform,
                TransLeftPunch = leftPunch.transform,
                TransBackPack = backPack.transform,
                SprRensPunch = rightPunch.GetComponent<SpriteRenderer>(),
                RigidRightPunch = rightPunch.GetComponent<Rigidbody2D>(),
                RigidLeftPunch = leftPunch.GetComponent<Rigidbody2D>(),
            });
            // Each Punch points back at the manager, which is why PunchManager has to be added
            // first.
            Example.Build.Add<Punch>(rightPunch, new { isLeft = false, Manager = punches });
            Example.Build.Add<Punch>(leftPunch, new { isLeft = true, Manager = punches });

            var sprites = (walk: UnityEngine.Sprite.Create("WalkFoot", new Vector2(0.3f, 0.2f)), fly: UnityEngine.Sprite.Create("FlyFoot", new Vector2(0.3f, 0.3f)));
            // Player receives nearly every piece built above. heightFlyMax reuses Fly, and the ±20
            // degree, 0.25 second foot swing matches the ending's walker.
            var player = Example.Build.Add<Player>(hero, new
            {
                GameObjectButtonLeftMove = left,
                GameObjectButtonRightMove = right,
                GameObjectButtonPunch = punch,
                GameObjectButtonFlyAndFall = fly,
                GameObjectButtonFlyImage = flyImage,
                GameObjectButtonFallImage = fallImage,
                GameObjectButtonBackStageSelect = back,
                arrayImageHeart = hearts,
                TransLeftPedestal = leftPedestal.transform,
                TransRightPedestal = rightPedestal.transform,
                speedMoveLeftAndRight = 4f,
                TransLeftFoot = leftFoot.transform,
                TransRightFoot = rightFoot.transform,
                angleWalkLeftFoot = new Vector3(0f, 0f, 20f),
                angleWalkRightFoot = new Vector3(0f, 0f, -20f),
                secFootTween = 0.25f,
                rateFlySpeed = 0.25f,
                heightFlyMax = Fly,
                heightSmokeFall = 0.5f,
                secSmokeFall = 0.3f,
                TransBody = body.transform,
                TransLeftNozzle = Example.Build.Obj("LeftNozzle", body.transform, -0.3f, -0.5f).transform,
                TransRightNozzle = Example.Build.Obj("RightNozzle", body.transform, 0.3f, -0.5f).transform,
                TransLeftSmoke = leftSmoke.transform,
                TransRightSmoke = rightSmoke.transform,
                SprRenLeftFoot = leftFoot.GetComponent<SpriteRenderer>(),
                SprRenRightFoot = rightFoot.GetComponent<SpriteRenderer>(),
                SprRenLeftSmoke = leftSmoke.GetComponent<SpriteRenderer>(),
                SprRenRightSmoke = rightSmoke.GetComponent<SpriteRenderer>(),
                SpriteWalkFoot = sprites.walk,
                SpriteFlyFoot = sprites.fly,
                widthCameraShake = 0.2f,
                secCameraShake = 0.05f,
                secChangeStelth = 0.1f,
                numChangeStelth = 8,
                Rigid2DBody = body.GetComponent<Rigidbody2D>(),
            });
            Example.Build.Add<PlayerBody>(body, new { Parent = player });
            Hud.hero = player;
            Hud.heroBody = body.transform;
            // PushButtonMove(true) means left and false means right.
            Hud.Button("left", left, () => player.PushButtonMove(true));
            Hud.Button("right", right, () => player.PushButtonMove(false));
            // Release is offered while either move button is active and calls PullButtonMove.
            Hud.buttons.Add(("release", () => left.activeInHierarchy || right.activeInHierarchy, player.PullButtonMove));
            Hud.Button("fly", fly, player.PushButtonFly);
            Hud.Button("punch", punch, punches.PushButtonAtack);

            // Starts inactive at alpha 0; Finish passes this group to the stage manager as
            // CanvasGroupContinue.
            var continuePanel = Example.Build.Ui("ContinuePanel", canvas, active: false);
            var group = continuePanel.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            Hud.continuePanel = group;
            // The continue and back buttons are children of the continue panel, and the black
            // panel is created last.
            return new Kit
            {
                player = player, hero = hero.transform, body = body.transform, back = back, continuePanel = group,
                continueButton = Button("ContinueButton", continuePanel.transform),
                continueBack = Button("BackButton", continuePanel.transform),
                black = Example.Build.BlackPanel(canvas),
            };
        }

        // The stage manager, added last, and the buttons that call it.
        public static T Finish<T>(Kit kit, int stage, object fields) where T : StageManager
        {
            // Fields common to every stage manager go on first, then the caller's per-kind fields
            // are applied on top.
            var manager = Example.Build.Add<T>(Example.Build.Obj("StageManager", null, 0f, 0f), new
            {
                stageNumber = stage,
                objectPlayer = kit.player,
                secPanelFadeInAndOut = 0.5f,
                secContinuePanelFadeIn = 1f,
                PanelBlack = kit.black,
                CanvasGroupContinue = kit.continuePanel,
            });
            Example.Build.Set(manager, fields);
            // The player's Manager points back at whichever manager type was made.
            Example.Build.Set(kit.player, "Manager", manager);
            // Back is offered when either the in-play back button or the continue panel's back
            // button is active.
            Hud.buttons.Add(("back", () => kit.back.activeInHierarchy || kit.continueBack.activeInHierarchy, manager.PushButtonBackStageSelect));
            Hud.Button("continue", kit.continueButton, manager.PushButtonContinue);
            return manager;
        }

        static EnemyManager Enemies(Kit kit, params (string kind, float wait, float reborn)[] slots)
        {
            // Created before its slots exist, because Kinds.Make receives the manager along with
            // each slot index.
            var manager = Example.Build.Obj("EnemyManager", null, 0f, 0f).AddComponent<EnemyManager>();
            // Slots keep the caller's order: slot i's enemy comes from Kinds.Make and starts alive
            // with that slot's wait and reborn values.
            Example.Build.Set(manager, "arrayEnemy", slots.Select((s, i) => new EnemyManagerArrayData
            {
                enemyScript = Kinds.Make(s.kind, kit, manager, i),
                isLiving = true,
                waitTime = s.wait,
                rebornTime = s.reborn,
            }).ToArray());
            return manager;
        }
    }
}
