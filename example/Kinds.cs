/*
 * Makes one enemy of a named kind. The enemy is a root body sprite with an Enemy-tagged box, made
 * at Stages.Away, plus a watched death effect and the kind's component filled with its data asset
 * and parts. The fields every kind shares are added last. n keeps several enemies of one kind
 * apart by name. Hud watches the enemy, its effects and any bullet, so Look lists them while they
 * are active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    // The eleven enemy kinds, each with its parts, its data asset, its death effect and, for the kinds
    // with more than one hp, its damage effect. Ground enemies stand at y 0.5, flyers at the hero's
    // flying height.
    static class Kinds
    {
        /// <summary>
        /// Sky is the standing height plus the flying offset. Away is the y at which bodies and
        /// effects are made.
        /// </summary>
        const float Sky = Stages.Stand + Stages.Fly, Away = Stages.Away;
        /// <summary>
        /// This one curve instance is shared by the RudoruhanaMassao, Usamiminanoka and
        /// Usaminomushi data, so editing its keys changes all three.
        /// </summary>
        static readonly AnimationCurve Straight = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        public static Enemy Make(string kind, Stages.Kit kit, EnemyManager manager, int n)
        {
            // Names end in n: kind BatIce with n 3 gives BatIce3, BatIce3Death and, where a flash
            // is made, BatIce3Damage.
            var body = Hit(Art(kind + n, null, 0f, Away, 1f, 1f), tag: "Enemy");
            var death = Add<DeathEffect>(Art(kind + n + "Death", null, 0f, Away, 1f, 1f));
            Hud.Watch("effect", death);
            // Parts are children of the body, so they follow it and take its scale.
            Transform Part(string name, float x, float y, float w, float h) => Art(name, body.transform, x, y, w, h).transform;
            // Flash is called only for kinds whose data has a maxHp above 1, and each call makes a
            // new watched flash.
            GameObject Flash() { var flash = Art(kind + n + "Damage", null, 0f, Away, 1f, 1f); Hud.Watch("effect", flash.transform); return flash; }
            // These fields are written after the switch onto whichever component was made. Every
            // kind's component therefore needs both Manager and myDeathEffect, or Set throws.
            var common = new { Manager = manager, myDeathEffect = death };
            Enemy enemy;
            switch (kind)
            {
                case "BatIce":
                    enemy = Add<BatIce>(body, new
                    {
                        data = Asset<BatIceData>(new { positionXStanby = 10f, positionYStanby = Sky, angleSwing1 = new Vector3(0f, 0f, 30f), angleSwing2 = new Vector3(0f, 0f, -30f), secSwing = 0.2f, secMove = 2.5f, secWait = 0.5f, interval = 1f }),
                        TransLeftWing = Part("LeftWing", -0.5f, 0.2f, 0.6f, 0.3f),
                        TransRightWing = Part("RightWing", 0.5f, 0.2f, 0.6f, 0.3f),
                    });
                    break;
                case "Houdaitatsunoshin":
                    // The bullet is its own root hazard, not a child of the body.
                    var bullet = Hit(Art(kind + n + "Bullet", null, 0f, Away, 0.6f, 0.6f), tag: "Enemy");
                    enemy = Add<Houdaitatsunoshin>(body, new
                    {
                        data = Asset<HoudaitatsunoshinData>(new
                        {
                            positionYStanby = -1f, arrayPositionXStanby = new[] { -3f, 3f }, heightRise = 0.5f,
                            positionYUpperJawStanby = 0.3f, heightUpperJawRise = 0.8f, secRiseAndDig = 0.8f, secRiseAndLowerUpperJaw = 0.3f,
                            positionBulletStanby = new Vector3(0f, 0.6f, 0f), scaleBulletAfterChange = Vector3.one, secBulletChangeScale = 0.5f,
                            interval = 1.5f, secDigBulletDamaged = 0.4f,
                        }),
                        TransUpperJaw = Part("UpperJaw", 0f, 0.3f, 1f, 0.4f),
                        TransBullet = bullet.transform,
                        ScriptBullet = Add<BulletType1>(bullet, new { data = Asset<BulletType1Data>(new { positionXStanby = 0f, positionYStanby = Away }) }),
                        TransPlayerBody = kit.body,
                    });
                    // The bullet's link back can only be written once the enemy component exists.
                    // It does not exist yet while the bullet's own fields are being built.
                    Set(bullet.GetComponent<BulletType1>(), "parent", enemy);
                    // The bullet is watched as "bullet", so Look reports it while it is active.
                    Hud.Watch("bullet", bullet.transform);
                    break;
                case "Oogumananoka":
                    // Scaling the body scales its parts and its collider with it; the same holds
                    // for the other scaled kinds.
                    body.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    enemy = Add<Oogumananoka>(body, new
                    {
                        GameObjectDamageEffect = Flash(),
                        data = Asset<OogumaData>(new { maxHp = 3, positionXStanby = 10f, positionYStanby = 0.6f, positionXFootStanby = 0.3f, widthWalk = 0.5f, secWalk = 0.3f }),
                        TransLeftFoot = Part("LeftFoot", -0.3f, -0.5f, 0.3f, 0.2f),
                        TransRightFoot = Part("RightFoot", 0.3f, -0.5f, 0.3f, 0.2f),
                    });
                    break;
                case "Rakkauo":
                    // The water drop is a root sprite with no collider. This curve has a middle
                    // key at (0.5, 0.2), unlike the shared straight one.
                    enemy = Add<Rakkauo>(body, new
                    {
                        data = Asset<RakkauoData>(new
                        {
                            positionYBodyStanby = 10f, positionYDropStanby = 10f, positionYFallTarget = 0.5f,
                            secDropFall = 1f, secBodyFall = 0.5f, secBodyRise = 1.5f,
                            interval_DropFall_BodyFall = 0.5f, interval_BodyFall_BodyRise = 1.5f, interval_BodyRise_DropFall = 2f,
                            customAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.2f), new Keyframe(1f, 1f)),
                        }),
                        TransPlayer = kit.hero,
                        TransWaterDrop = Art(kind + n + "Drop", null, 0f, Away, 0.3f, 0.5f).transform,
                        mySpriteRenderer = body.GetComponent<SpriteRenderer>(),
                    });
                    break;
                case "Rakkonchu":
                    enemy = Add<Rakkonchu>(body, new
                    {
                        GameObjectDamageEffect = Flash(),
                        data = Asset<RakkonchuData>(new
                        {
                            maxHp = 2, arrayPositionXStanby = new[] { -4f, 0f, 4f }, positionYStanby = 10f, positionYFallMin = 0.6f, positionYFallMax = 2.5f,
                            interval_Fall_Rise = 1.5f, interval_Rise_Fall = 1f, angleSwing1 = new Vector3(0f, 0f, 20f), angleSwing2 = new Vector3(0f, 0f, -20f), secSwing = 0.2f,
                        }),
                        TransLeftArm = Part("LeftArm", -0.6f, 0f, 0.4f, 0.2f),
                        TransRightArm = Part("RightArm", 0.6f, 0f, 0.4f, 0.2f),
                        TransLeftJaw = Part("LeftJaw", -0.2f, -0.5f, 0.2f, 0.3f),
                        TransRightJaw = Part("RightJaw", 0.2f, -0.5f, 0.2f, 0.3f),
                    });
                    break;
                case "RudoruhanaMakka":
                    enemy = Add<RudoruhanaMakka>(body, new
                    {
                        data = Asset<RudoruhanaMakkaData>(new { positionXStanby = 10f, positionYStanby = 0.5f, secMove = 5f, secWait = 1f }),
                        TransNose = Part("Nose", -0.5f, 0.1f, 0.3f, 0.3f),
                    });
                    break;
                case "RudoruhanaMassao":
                    body.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                    enemy = Add<RudoruhanaMassao>(body, new
                    {
                        GameObjectDamageEffect = Flash(),
                        data = Asset<RudoruhanaMassaoData>(new { maxHp = 2, positionXStanby = 10f, positionYStanby = 0.6f, positionXStartJump = 3f, secMove = 2f, heightJump = 3f, secJump = 1.2f, interval = 1f, CustomAnimationCurve = Straight }),
                        TransNose = Part("Nose", -0.5f, 0.1f, 0.3f, 0.3f),
                    });
                    break;
                case "Togemodokin":
                    // myBoxCollider2D is the body collider added at the top of Make.
                    enemy = Add<Togemodokin>(body, new
                    {
                        data = Asset<TogemodokinData>(new { positionXStanby = 10f, positionYRise = 0.6f, secRiseAndDig = 0.5f, secWait = 1.5f, secMove = 3f, interval = 1f, angleSwingLeft = new Vector3(0f, 0f, 20f), angleSwingRight = new Vector3(0f, 0f, -20f), secSwing = 0.15f }),
                        TransLeftEar = Part("LeftEar", -0.3f, 0.5f, 0.2f, 0.4f),
                        TransRightEar = Part("RightEar", 0.3f, 0.5f, 0.2f, 0.4f),
                        myBoxCollider2D = body.GetComponent<BoxCollider2D>(),
                    });
                    break;
                case "Usamiminanoka":
                    body.transform.localScale = new Vector3(1f, 1.2f, 1f);
                    enemy = Add<Usamiminanoka>(body, new
                    {
                        GameObjectDamageEffect = Flash(),
                        data = Asset<UsamimiData>(new { maxHp = 2, positionXStanby = 10f, positionYStanby = 0.6f, positionXFootStanby = 0.3f, secEscape = 0.1f, widthJump = 2f, heightJump = 1.5f, secJump = 0.6f, secWait = 0.4f, customAnimationCurve = Straight }),
                        TransLeftFoot = Part("LeftFoot", -0.3f, -0.5f, 0.3f, 0.2f),
                        TransRightFoot = Part("RightFoot", 0.3f, -0.5f, 0.3f, 0.2f),
                    });
                    break;
                case "Usaminomushi":
                    body.transform.localScale = new Vector3(1.2f, 0.8f, 1f);
                    enemy = Add<Usaminomushi>(body, new
                    {
                        GameObjectDamageEffect = Flash(),
                        data = Asset<UsaminomushiData>(new { maxHp = 2, positionXStanby = 10f, positionYStanby = 0.45f, widthJump = 1.5f, heightJump = 1f, secJump = 0.5f, secWait = 0.3f, customAnimationCurve = Straight }),
                        TransLeftFoot1 = Part("LeftFoot1", -0.4f, -0.5f, 0.2f, 0.2f),
                        TransLeftFoot2 = Part("LeftFoot2", -0.15f, -0.5f, 0.2f, 0.2f),
                        TransRightFoot1 = Part("RightFoot1", 0.15f, -0.5f, 0.2f, 0.2f),
                        TransRightFoot2 = Part("RightFoot2", 0.4f, -0.5f, 0.2f, 0.2f),
                    });
                    break;
                case "BossWorld4NormalStage":
                    body.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                    // This kind gets its settings as direct fields rather than through a data
                    // asset. Its background colour has alpha 0.
                    enemy = Add<BossWorld4NormalStage>(body, new
                    {
                        backgroundDefaultColor = Rgb(0.5f, 0.7f, 1f, 0f),
                        positionDefault = new Vector3(10f, Sky, -2f),
                        TransLeftWing = Part("LeftWing", -0.6f, 0.2f, 0.6f, 0.3f),
                        TransRightWing = Part("RightWing", 0.6f, 0.2f, 0.6f, 0.3f),
                        angleWing1 = new Vector3(0f, 0f, 30f),
                        angleWing2 = new Vector3(0f, 0f, -30f),
                        secFlap = 0.2f,
                        secWait = 2f,
                        secMove = 4f,
                    });
                    break;
                // An unknown kind throws only after the body and death effect objects have already
                // been made.
                default: throw new ArgumentException("no enemy kind " + kind);
            }
            // The shared fields go in after each kind's own fields, and then the enemy is watched.
            Set(enemy, common);
            Hud.Watch("enemy", enemy);
            return enemy;
        }
    }
}
