/*
 * Builds one boss stage: the hero kit comes from Stages.Hero, an 800 by 30 HP bar goes under the
 * canvas, and a per-world method makes the boss object, its parts and its settings. Every setting
 * reaches a component through Build.Set, which writes fields by name. So each name in the
 * anonymous objects must match a field or writable property, or an ArgumentException is thrown.
 * The boss is made before the stage manager and is handed it afterwards. Hud is told of the boss
 * and the bar so Phone.Look can report both.
 */
using System.Linq;
using UnityEngine;
using static Example.Build;

namespace Example
{
    // The seven boss stages: the hero and punches as in a normal stage, the boss with its HP bar, its
    // damaged parts and its moving parts, and the BossStageManager added last. Damaged parts sit
    // where the hero's punches fly: y 0.6 standing, 3.6 flying.
    static class Bosses
    {
        static readonly int[] BossStages = { 4, 8, 12, 16, 20, 21, 22 };
        const float Away = Stages.Away;

        public static bool IsBoss(int stage) => BossStages.Contains(stage);

        public static void Build(int stage)
        {
            var kit = Stages.Hero();
            var canvas = kit.black.transform.parent;
            // The bar is placed under the parent of the kit's black object, 400 above that
            // parent's origin. Phone.Look reports boss hp as this bar's localScale.x.
            var bar = (RectTransform)Ui("HpBar", canvas, 0f, 400f).transform;
            bar.sizeDelta = new Vector2(800f, 30f);
            // Stage 22 and any number not listed fall to the default, World7. Only World4, World5
            // and World6 take the kit, for the hero's body or the hero's transform.
            var boss = stage switch
            {
                4 => World1(),
                8 => World2(),
                12 => World3(),
                16 => World4(kit),
                20 => World5(kit),
                21 => World6(kit),
                _ => World7(),
            };
            // The same boss and bar go into Hud, so Look's boss line can read both.
            Set(boss, new { hpBar = bar });
            Hud.boss = boss;
            Hud.hpBar = bar;
            // The manager gets the boss through the field object given to Finish, so the boss must
            // already exist here.
            var manager = Stages.Finish<BossStageManager>(kit, stage, new { objectBoss = boss, secFinishInterval = 10f });
            // The link from boss back to manager can only be written once Finish has returned it.
            Set(boss, "StageManager", manager);
        }

        /// <summary>
        /// With a null parent this makes a root object at that world position; otherwise it makes a
        /// child at a local offset. Setting watch lists the part in Hud as "part", so Look prints
        /// it while it is active.
        /// </summary>
        static Transform Part(GameObject parent, string name, float x, float y, float w, float h, bool watch = false)
        {
            var t = Art(name, parent?.transform, x, y, w, h).transform;
            if (watch) Hud.Watch("part", t);
            return t;
        }

        /// <summary>
        /// Unlike Part, the part here is watched unless told otherwise, and it gets an Enemy-tagged
        /// box collider.
        /// </summary>
        static GameObject Hazard(GameObject parent, string name, float x, float y, float w, float h, bool watch = true) =>
            Hit(Part(parent, name, x, y, w, h, watch).gameObject, tag: "Enemy");

        // A part that punches damage, with its own flash.
        static GameObject Damaged(GameObject go, Boss boss, int number, int damage, bool weak, string tag = "Enemy")
        {
            // A part that Hazard already gave a collider keeps that collider and gets no second
            // one. In that case tag is not applied either, and the part keeps its old tag.
            if (go.GetComponent<BoxCollider2D>() == null) Hit(go, tag: tag);
            // number tells one boss's damaged parts apart. The flash object is a root sprite made
            // at Stages.Away, so it does not follow the part. Weak points flash red and others
            // white.
            Add<BossDamagedPart>(go, new
            {
                uniqueNumber = number, isWeakPoint = weak, damage, scaleEffect = new Vector3(0.6f, 0.6f, 1f), objectBoss = boss,
                GameObjectDamageEffect = Art(go.name + "Damage", null, 0f, Away, 1f, 1f), ColorEffect = weak ? Color.red : Color.white,
            });
            return go;
        }

        static Boss World1()
        {
            var go = Art("BossWorld1", null, 5f, 1.25f, 2.5f, 2.5f);
            var boss = go.AddComponent<BossWorld1>();
            var weak = Part(go, "WeakPoint", 0f, -0.45f, 2f, 1.6f, true);
            Damaged(weak.gameObject, boss, 0, 10, true);
            // Each ...Stanby vector repeats the offset given to Part for the same part, and
            // positionStanby repeats the start (5, 1.25), so moving a part means changing both
            // numbers. The feet are hazards, but they are not watched.
            Set(boss, new
            {
                maxHp = 150f, countMaxAngry = 4, MainColor = Rgb(0.9f, 0.5f, 0.2f), positionStanby = new Vector3(5f, 1.25f, 0f),
                TransHorn = Part(go, "Horn", 0.3f, 1.4f, 0.4f, 0.6f), localPositionHornStanby = new Vector3(0.3f, 1.4f, 0f),
                TransEar = Part(go, "Ear", -0.8f, 1f, 0.4f, 0.5f), localPositionEarStanby = new Vector3(-0.8f, 1f, 0f),
                TransWeakPoint = weak, SprRenWeakPoint = weak.GetComponent<SpriteRenderer>(), ColliderWeakPoint = weak.GetComponent<BoxCollider2D>(),
                localPositionWeakPointStanby = new Vector3(0f, -0.45f, 0f),
                TransLeftFoot = Hazard(go, "LeftFoot", -0.6f, -1.15f, 0.6f, 0.3f, false).transform,
                TransRightFoot = Hazard(go, "RightFoot", 0.6f, -1.15f, 0.6f, 0.3f, false).transform,
                SprRenColoringEye = Part(go, "ColoringEye", 0.3f, 0.4f, 0.5f, 0.5f).GetComponent<SpriteRenderer>(),
                SprRenMouth = Part(go, "Mouth", 0.3f, -0.1f, 0.6f, 0.2f).GetComponent<SpriteRenderer>(),
                SprRenBlackEye = Part(go, "BlackEye", 0.3f, 0.4f, 0.25f, 0.25f).GetComponent<SpriteRenderer>(),
                widthJump = 2f, heightJump = 1f, secJump = 0.8f, widthJumpAngry = 3f, heightJumpAngry = 1f, secJumpAngry = 0.5f,
            });
            return boss;
        }

        static Boss World2()
        {
            // World2's boss root has no sprite. Obj always gives z 0, so the position is set again
            // to reach z -2.
            var go = Obj("BossWorld2", null, 0f, 11f);
            go.transform.position = new Vector3(0f, 11f, -2f);
            var boss = go.AddComponent<BossWorld2>();
            // A negative number makes a plain, unwatched sprite. Any other number makes a watched
            // damaged part with that number and damage 10, and it is not a weak point. The bottom
            // quarters get 0 and 1, the top quarters -1.
            GameObject Quarter(string name, float x, float y, int number) =>
                number < 0 ? Part(go, name, x, y, 1.2f, 1.2f).gameObject : Damaged(Part(go, name, x, y, 1.2f, 1.2f, true).gameObject, boss, number, 10, false);
            var leftBottom = Quarter("LeftBottomParts", -0.6f, -0.6f, 0);
            var rightBottom = Quarter("RightBottomParts", 0.6f, -0.6f, 1);
            // Each shadow is a root sprite at x 5, y 11, watched and tagged Enemy, with a
            // PolygonCollider2D instead of a box.
            GameObject Shade(string name, float w, float h)
            {
                var shade = Part(null, name, 5f, 11f, w, h, true).gameObject;
                shade.tag = "Enemy";
                shade.AddComponent<PolygonCollider2D>();
                return shade;
            }
            var shadow = Shade("MinusShadow", 2f, 2.4f);
            // ToArray runs the Select once, so exactly four plus shadows, PlusShadow0 to
            // PlusShadow3, are made here.
            var plus = Enumerable.Range(0, 4).Select(i => Shade("PlusShadow" + i, 1.6f, 2f)).ToArray();
            // The top quarters are made while this object is built, after the shadows.
            // ObjectShadow is the minus shadow's BossWorld2Shadow, which points back to this boss
            // as trueBody. The two default positions lie 5 to either side of x 0, at height 11.
            Set(boss, new
            {
                maxHp = 200f,
                ObjectShadow = Add<BossWorld2Shadow>(shadow, new { trueBody = boss }),
                TransMinusShadow = shadow.transform,
                arrayGameObjectPlusShadow = plus,
                SpriteBodyParts1 = leftBottom.GetComponent<SpriteRenderer>(),
                SpriteBodyParts2 = rightBottom.GetComponent<SpriteRenderer>(),
                TransRightBottomParts = rightBottom.transform,
                TransLeftTopParts = Quarter("LeftTopParts", -0.6f, 0.6f, -1).transform,
                TransRightTopParts = Quarter("RightTopParts", 0.6f, 0.6f, -1).transform,
                TransLeftBottomParts = leftBottom.transform,
                positionDefaultRight = new Vector3(5f, 11f, -1f), positionDefaultLeft = new Vector3(-5f, 11f, -1f),
                heightFallToTarget = 1.2f, secFall = 1f, heightDig = -2.5f, secDig = 1f,
                secShadowMinusTurn = 0.5f, secShadowMinusMove = 3f, secChangeScaleX = 0.4f,
                heightTrueBodyFall = 1.2f, secTrueBodyFall = 1f, secTrueBodyRise = 3f, heightBroken = 0.3f,
            });
            return boss;
        }

        static Boss World3()
        {
            var go = Art("BossWorld3", null, 7f, -3f, 3f, 2.8f);
            var boss = go.AddComponent<BossWorld3>();
            // There are two damaged parts: the mouth, number 0 dealing 10 and unwatched, and the
            // bottom, number 1 dealing 20 and watched.
            var mouth = Damaged(Part(go, "Mouth", 0f, -0.9f, 2.6f, 1f).gameObject, boss, 0, 10, false);
            var bottom = Damaged(Part(go, "BottomParts", 0f, -2f, 2f, 0.6f, true).gameObject, boss, 1, 20, false);
            var left = Part(go, "HeadLeftParts", -1.2f, 1.6f, 0.8f, 0.6f).gameObject;
            var right = Part(go, "HeadRightParts", 1.2f, 1.6f, 0.8f, 0.6f).gameObject;
            // Both head parts start inactive, so Look skips them until they are switched on. The
            // boss gets them as GameObjects.
            left.SetActive(false);
            right.SetActive(false);
            // The four dig parts are root hazards at x -6, -2, 2 and 6, y -2, the height that
            // positionYDigPartsWaitDefault repeats. Being roots, they do not move with the boss.
            // positionWaitDefault repeats the start (7, -3).
            Set(boss, new
            {
                maxHp = 400f,
                GameObjectHeadLeftParts = left, GameObjectHeadRightParts = right,
                SprRenLeftEye = Part(go, "LeftEye", -0.6f, 0.5f, 0.5f, 0.5f, true).GetComponent<SpriteRenderer>(),
                SprRenRightEye = Part(go, "RightEye", 0.6f, 0.5f, 0.5f, 0.5f, true).GetComponent<SpriteRenderer>(),
                SprRenMouth = mouth.GetComponent<SpriteRenderer>(),
                TransTopParts = Part(go, "TopParts", 0f, 1.1f, 2f, 0.6f, true),
                TransBottomParts = bottom.transform,
                arrayTransDigParts = new[] { -6f, -2f, 2f, 6f }.Select((x, i) => Hazard(null, "DigParts" + i, x, -2f, 0.8f, 1.5f).transform).ToArray(),
                positionWaitDefault = new Vector3(7f, -3f, 0f), positionYDigPartsWaitDefault = -2f,
                heightRise = 1.5f, secRise = 1f, secMove = 3f, secDig = 1f,
                secPartsMove = 1.5f, heightDigPartsRise = 0.5f, secDigPartsRise = 0.5f,
            });
            return boss;
        }

        static Boss World4(Stages.Kit kit)
        {
            // World4's body is the only boss body here that gets a Rigidbody2D along with its
            // Enemy-tagged box.
            var go = Hit(Art("BossWorld4", null, 10f, 0.6f, 2f, 1.5f), body: true, tag: "Enemy");
            var boss = go.AddComponent<BossWorld4>();
            // A null tag leaves the weak point's tag as it was, so unlike the other damaged parts
            // it is not tagged Enemy.
            var weak = Damaged(Part(go, "WeakPoint", 0f, -1.2f, 1f, 0.6f).gameObject, boss, 0, 10, true, tag: null);
            // Four root pedestals stand at x -4.5, -2, 2 and 4.5 at the standing height. Each has
            // an untagged box and a watched light sphere 0.6 above it, and uniqueNumber is the
            // index 0 to 3.
            var pedestals = new[] { -4.5f, -2f, 2f, 4.5f }.Select((x, i) =>
            {
                var pedestal = Hit(Art("Pedestal" + i, null, x, Stages.Stand, 0.6f, 0.6f));
                var sphere = Part(pedestal, "LightSphere" + i, 0f, 0.6f, 0.4f, 0.4f, true);
                return Add<BossWorld4Pedestal>(pedestal, new { uniqueNumber = i, objectBoss = boss, TransLightSphere = sphere, SprRenLightSphere = sphere.GetComponent<SpriteRenderer>() });
            }).ToArray();
            Set(boss, new
            {
                maxHp = 300f,
                TransPlayerBody = kit.body,
                objectWeakPoint = weak.GetComponent<BossDamagedPart>(),
                TransWingLeft = Part(go, "LeftWing", -1.1f, 0.3f, 0.8f, 0.4f), TransWingRight = Part(go, "RightWing", 1.1f, 0.3f, 0.8f, 0.4f),
                angleWing1 = new Vector3(0f, 0f, 30f), angleWing2 = new Vector3(0f, 0f, -30f), secWingFlap = 0.2f,
                arrayMask = new[] { (-0.6f, 0.3f), (0.6f, 0.3f), (-0.6f, -0.3f), (0.6f, -0.3f) }.Select((p, i) => Part(go, "Mask" + i, p.Item1, p.Item2, 0.4f, 0.4f).GetComponent<SpriteRenderer>()).ToArray(),
                arrayLightPedestal = pedestals,
                arrayFaces = new[] { -0.4f, 0.4f }.Select((x, i) => Part(go, "Face" + i, x, 0f, 0.5f, 0.3f).GetComponent<SpriteRenderer>()).ToArray(),
                positionWaitDefault = new Vector3(10f, Stages.Stand, -1f),
                secMove = 4f, secWait = 2f, heightFloat = 7f, heightFall = 1.8f, secInterval = 4f, heightOnCompleteChangeMode = 3f,
            });
            // This can only run after Damaged has added BossDamagedPart. It makes the weak point
            // start with enabledDamagedPart false.
            Set(weak.GetComponent<BossDamagedPart>(), "enabledDamagedPart", false);
            return boss;
        }

        static Boss World5(Stages.Kit kit)
        {
            var go = Art("BossWorld5", null, 0f, 6.5f, 3f, 2f);
            var boss = go.AddComponent<BossWorld5>();
            var eye = Damaged(Part(go, "Eye", 0f, 0.1f, 1f, 0.5f).gameObject, boss, 0, 40, true);
            // Each hand is a watched root hazard at x -5 for the left or 5 for the right, at y 3.
            // The position is set again to get z -1. Each hand has its own flash object and points
            // back to the boss as parent.
            BossWorld5Hand Hand(string name, bool left)
            {
                var hand = Hazard(null, name, left ? -5f : 5f, 3f, 1.5f, 1.5f);
                hand.transform.position = new Vector3(left ? -5f : 5f, 3f, -1f);
                return Add<BossWorld5Hand>(hand, new
                {
                    isLeftHand = left, TransPlayerBody = kit.body, parent = boss, GameObjectDamageEffect = Art(name + "Damage", null, 0f, Away, 1f, 1f), hpMax = 2,
                    secReadyMove = 0.8f, secFall = 0.4f,
                    secMoveToPosWaitPattern2 = 1f, secMoveToPosTargetPattern2 = 3f, posXWaitPattern2 = 10f, posXTargetPattern2 = -10f,
                    posYReady = 11f, posYWaitTop = Stages.Stand + Stages.Fly, posYWaitBottom = Stages.Stand, posXWaitLeft = -10f, posXWaitRight = 10f,
                    posXTargetLeft = 10f, posXTargetRight = -10f, secMoveToPosTargetPattern3 = 3.5f,
                });
            }
            var leftHand = Hand("LeftHand", true);
            var rightHand = Hand("RightHand", false);
            // positionHandDefault equals the right hand's start, (5, 3, -1). The side eyes are
            // watched children at x ±1.8, with top and bottom heights of ±0.6 around y 0.
            Set(boss, new
            {
                maxHp = 450f,
                positionDefault = new Vector3(0f, 6.5f, -1f), secWaitHeadFall = 1f, numHeadShake = 2, secHeadShake = 0.2f,
                angleHeadShake1 = new Vector3(0f, 0f, 10f), angleHeadShake2 = new Vector3(0f, 0f, -10f), secHeadFall = 1f,
                TransLeftSideEye = Part(go, "LeftSideEye", -1.8f, 0f, 0.4f, 0.4f, true), TransRightSideEye = Part(go, "RightSideEye", 1.8f, 0f, 0.4f, 0.4f, true),
                positionSideEyeDefault = 0f, posYSideEyeTop = 0.6f, posYSideEyeBottom = -0.6f,
                objectLefthand = leftHand, TransLeftHand = leftHand.transform, objectRighthand = rightHand, TransRightHand = rightHand.transform,
                positionHandDefault = new Vector3(5f, 3f, -1f), secWait = 1f, secMoveToPositionDefault = 1f,
                TransEye = eye.transform,
            });
            return boss;
        }

        static Boss World6(Stages.Kit kit)
        {
            var go = Art("BossWorld6", null, 0f, 12f, 3f, 2f);
            var boss = go.AddComponent<BossWorld6>();
            // The weak point is number 0, deals 50 and is watched. The beam is a watched 1 by 1
            // hazard at the boss's centre.
            var weak = Damaged(Part(go, "WeakPoint", 0f, -0.4f, 1.5f, 0.8f, true).gameObject, boss, 0, 50, true);
            var beam = Hazard(go, "Beam", 0f, 0f, 1f, 1f);
            // The anchor and the three arms all start at (0, -3), stacked on each other. The
            // anchor is a watched sprite with no collider, and the arms are watched hazards named
            // Arm0 to Arm2.
            var anchor = Part(null, "AnchorArms", 0f, -3f, 0.8f, 3f, true);
            var next = Part(null, "SmallBoss", 0f, 1f, 1f, 1f, true).gameObject;
            // Against maxHp 900, startAtackPattern2Hp 600 is two thirds and startAtackPattern3Hp
            // 300 is one third.
            Set(boss, new
            {
                maxHp = 900f,
                positionDefault = new Vector3(0f, 12f, -1f), positionScreenOutsideRight = new Vector3(12f, 1f, -1f),
                positionArmsDefault = new Vector3(0f, -3f, -1f), heightGroundOn = 1f, heightScreenOutsideTop = 12f,
                colorChangeMode = Color.red,
                arraySprRenThreeEyes = new[] { (-0.8f, 0.5f), (0f, 0.6f), (0.8f, 0.5f) }.Select((p, i) => Part(go, "Eye" + i, p.Item1, p.Item2, 0.4f, 0.4f).GetComponent<SpriteRenderer>()).ToArray(),
                TransWeakPoint = weak.transform,
                GameObjectBeam = beam, localPositionWaitRight = 3f, heightChangeScale = 1f, widthChangeScale = 5.6f,
                SprRenWeakEye = Part(go, "WeakEye", 0f, 0.1f, 0.3f, 0.3f).GetComponent<SpriteRenderer>(),
                TransAnchorArms = anchor, SprRenAnchorArms = anchor.GetComponent<SpriteRenderer>(),
                arrayTransArms = Enumerable.Range(0, 3).Select(i => Hazard(null, "Arm" + i, 0f, -3f, 0.8f, 3f).transform).ToArray(),
                heightArmsRise = 1f, heightJump = 2f, secJump = 2f,
                GameObjectNextBoss = next, TransPlayer = kit.hero,
                startAtackPattern2Hp = 600, startAtackPattern3Hp = 300,
            });
            return boss;
        }

        static Boss World7()
        {
            // World7's root has no sprite and sits at (0, -3). Its body is a damaged child at the
            // centre, number 0 dealing 30, and it is not a weak point.
            var go = Obj("BossWorld7", null, 0f, -3f);
            var boss = go.AddComponent<BossWorld7>();
            var body = Damaged(Part(go, "Body", 0f, 0f, 2.5f, 2f).gameObject, boss, 0, 30, false);
            // Face parts are square children of the body, not of the root, so they move and scale
            // with the body.
            Transform Face(string name, float x, float y, float size) => Part(body, name, x, y, size, size);
            var bigEyes = new[] { Face("LeftBigEye", -0.5f, 0.4f, 0.5f), Face("RightBigEye", 0.5f, 0.4f, 0.5f) };
            var beak = Face("Beak", 0f, 0f, 0.35f);
            // The moon and the beam are roots, so they stay put when the boss moves. Only the beam
            // is a hazard, and it is watched.
            var moon = Part(null, "Moon", 6f, 7.5f, 1.5f, 1.5f);
            var beam = Hazard(null, "Beam", 0f, 9f, 0.1f, 0.2f);
            // heightSmallBossDefault repeats the small boss's start y of 5. The arms are watched
            // hazard children at x ±1.8, the same offsets as their ...Default fields.
            // CustomAnimationCurve runs straight from (0, 0) to (1, 1).
            Set(boss, new
            {
                maxHp = 600f,
                TransSmallBoss = Part(null, "SmallBoss", 0f, 5f, 1f, 1f, true), heightSmallBossDefault = 5f, secSmallBossFall = 2f,
                positionDefault = new Vector3(0f, -3f, -1f), heightGroundOn = 1.2f, secRise = 1.5f, heightJump = 1.5f, secJump = 1f,
                CustomAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
                TransBody = body.transform,
                arrayTransBigEye = bigEyes,
                arrayTransSmallEye = new[] { Face("LeftSmallEye", -0.9f, -0.2f, 0.3f), Face("RightSmallEye", 0.9f, -0.2f, 0.3f) },
                arrayTransBeak = new[] { beak },
                scaleBodyEyesSmall = new Vector3(0.6f, 0.6f, 1f), secBodyEyesChangeScale = 0.5f, heightWaitUnder = 0.15f, secWait = 0.5f,
                TransLeftArm = Hazard(go, "LeftArm", -1.8f, 0f, 0.8f, 0.6f).transform, localPositionLeftArmDefault = new Vector3(-1.8f, 0f, 0f),
                TransRightArm = Hazard(go, "RightArm", 1.8f, 0f, 0.8f, 0.6f).transform, localPositionRightArmDefault = new Vector3(1.8f, 0f, 0f),
                secArmTurn = 0.3f, positionXRightEnd = 7.2f, secMoveAtackMode1 = 1.5f,
                angleReadyThrowing = 30f, secReadyThrowing = 0.4f, angleStartThrowing = -60f, secStartThrowing = 0.3f, positionXFlyingTarget = 12f, secFlyingArm = 1.2f,
                angleReadyFloat = 90f, secReadyFloat = 0.4f, heightScreenOutsideTop = 12f, heightScreenOutsideBottom = -3f, widthInsideAndOutside = 2f, secFallAndFloat = 1f,
                colorMoon = Rgb(1f, 0.95f, 0.6f), SprRenMoon = moon.GetComponent<SpriteRenderer>(),
                SprRenLeftEye = bigEyes[0].GetComponent<SpriteRenderer>(), SprRenRightEye = bigEyes[1].GetComponent<SpriteRenderer>(), SprRenBeak = beak.GetComponent<SpriteRenderer>(),
                TransBeam = beam.transform, heightBodyScreenOutsideTop = 12f, scaleBeamChangedY = 90f, secChangeScaleY = 0.5f,
                scaleBeamChangedX = 20f, secChangeScaleX = 0.3f, positionXBeam = 3.5f, secIntervalFire = 1f, secFall = 1f,
            });
            return boss;
        }
    }
}
