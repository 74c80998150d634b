/*
 * Drives the player character from on-screen buttons: walking left or right between two pedestals,
 * rising and falling with a looping jet-smoke effect, taking damage with an invincible blink, and
 * the end-of-stage walk off the right edge. Update moves the player each frame while isMove is
 * set. All animation runs as DOTween tweens tagged with string IDs, so any method can kill them by
 * ID. The flags isMove, isFlying, isRising and isDamaged are shared between the button handlers
 * and the tween callbacks, and they decide which animation starts next.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
	[Header("--- Other Object ---")]
	[SerializeField] StageManager Manager;

	[SerializeField] GameObject GameObjectButtonLeftMove;
	[SerializeField] GameObject GameObjectButtonRightMove;
	[SerializeField] GameObject GameObjectButtonPunch;
	[SerializeField] GameObject GameObjectButtonFlyAndFall;
	[SerializeField] GameObject GameObjectButtonFlyImage;
	[SerializeField] GameObject GameObjectButtonFallImage;
	[SerializeField] GameObject GameObjectButtonBackStageSelect;
	/// <summary>
	/// One heart per hit point. Damage fades heart hp-1, so the array needs at least as many
	/// entries as the starting hp of 3.
	/// </summary>
	[SerializeField] Image[] arrayImageHeart;

	[SerializeField] Transform TransLeftPedestal;
	[SerializeField] Transform TransRightPedestal;

	[Header("--- Move Param ---")]
	[SerializeField] float speedMoveLeftAndRight;
	[SerializeField] Transform TransLeftFoot;
	[SerializeField] Transform TransRightFoot;
	[SerializeField] Vector3 angleWalkLeftFoot;
	[SerializeField] Vector3 angleWalkRightFoot;
	[SerializeField] float secFootTween;

	[Header("--- Fly Param ---")]
	[SerializeField] float rateFlySpeed;
	[SerializeField] float heightFlyMax;
	[SerializeField] float heightSmokeFall;
	[SerializeField] float secSmokeFall;
	[SerializeField] Transform TransBody;
	[SerializeField] Transform TransLeftNozzle; //噴射口
	[SerializeField] Transform TransRightNozzle;
	[SerializeField] Transform TransLeftSmoke; //噴射口から出る煙
	[SerializeField] Transform TransRightSmoke;
	[SerializeField] SpriteRenderer SprRenLeftFoot;
	[SerializeField] SpriteRenderer SprRenRightFoot;
	[SerializeField] SpriteRenderer SprRenLeftSmoke;
	[SerializeField] SpriteRenderer SprRenRightSmoke;
	[SerializeField] Sprite SpriteWalkFoot;
	[SerializeField] Sprite SpriteFlyFoot;

	[Header("--- Damaged Param ---")]
	[SerializeField] float widthCameraShake;
	[SerializeField] float secCameraShake;
	[SerializeField] float secChangeStelth;
    /// <summary>
    /// Number of hide/show cycles in the post-damage blink. Each cycle lasts 2 × secChangeStelth.
    /// </summary>
    [SerializeField] int numChangeStelth;
	[SerializeField] Rigidbody2D Rigid2DBody;

	/// <summary>
	/// Remaining hit points. It is 3 after Awake and Init, and Damage lowers it by one, with game
	/// over at 0.
	/// </summary>
	int hp;

	float posYDefaultBody;
	/// <summary>
	/// Distance still to travel in the current rise or fall. It is multiplied by rateFlySpeed to
	/// get the tween duration.
	/// </summary>
	float tmpSecFlyAndfall;

	/// <summary>
	/// These hold full default local positions of the feet, not only x. The walk loop moves each
	/// foot toward the other's x.
	/// </summary>
	Vector3 posXDefaultLeftFoot;
	Vector3 posXDefaultRightFoot;
	/// <summary>
	/// directionRight is the starting scale and directionLeft is the same with x negated, so
	/// assigning localScale mirrors the sprite.
	/// </summary>
	Vector3 directionRight;
	Vector3 directionLeft;
	Vector3 tmpMove;

	Vector3 tmpSmokePos;

	bool isMove;
	bool isDirectionLeft;
	bool isFlying;
	/// <summary>
	/// isFlying stays true from the first fly press until a fall completes. isRising tells which
	/// way the next press sends the body.
	/// </summary>
	bool isRising;
	bool isDamaged;

	Sequence SequenceWalk;
	Sequence SequenceSmokeFall;

	/// <summary>
	/// DOTween.Kill with one of these IDs stops every tween or sequence tagged with it.
	/// </summary>
	readonly string tweenID_walk = "playerWalk";
	readonly string tweenID_flyAndFall = "playerFlyAndFall";
	readonly string tweenID_smokeFall = "smokeFall";
	readonly string tweenID_damage = "Damaged";

	void Awake()
	{
		hp = 3;

		// These resting values are captured once here, so Init, the fall tweens and the foot
		// resets can return to them.
		posYDefaultBody = TransBody.localPosition.y;
		posXDefaultLeftFoot = TransLeftFoot.localPosition;
		posXDefaultRightFoot = TransRightFoot.localPosition;
		directionRight = transform.localScale;
		directionLeft = new Vector3(transform.localScale.x * -1, transform.localScale.y, 1);

		isMove = false;
		isDirectionLeft = true;
		isFlying = false;
		isDamaged = false;

	}

	// Start is called before the first frame update
	void Start()
	{
		// Arguments: no recycling, safe mode on, log errors only.
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		GameObjectButtonFallImage.SetActive(false);
	}

	// Update is called once per frame
	void Update()
	{
		if (isMove)
		{
			tmpMove = transform.position;

			// 移動方向によって動く向きを変える
			if (isDirectionLeft)
			{
				// The player only moves while still inside the pedestal, and the step is clamped
				// so one frame can't overshoot. Example: x = -5.9, left pedestal at -6, step 0.2
				// gives -6.1, which is clamped to -6.
				if (transform.position.x > TransLeftPedestal.position.x)
				{
					tmpMove.x -= speedMoveLeftAndRight * Time.smoothDeltaTime;

					if (tmpMove.x < TransLeftPedestal.position.x)
					{
						tmpMove.x = TransLeftPedestal.position.x;
					}
				}
			}
			else
			{
				if (transform.position.x < TransRightPedestal.position.x)
				{
					tmpMove.x += speedMoveLeftAndRight * Time.smoothDeltaTime;

					if (tmpMove.x > TransRightPedestal.position.x)
					{
						tmpMove.x = TransRightPedestal.position.x;
					}
				}
			}
			transform.position = tmpMove;
		}
	}

	/// <summary>
	/// Prepares a new try by restoring hp, hearts, flags, collision, the position on the left
	/// pedestal, facing, foot poses and the button layout.
	/// </summary>
	public void Init()
	{
		// Hpの初期化
		hp = 3;

		for (int i = 0; i < arrayImageHeart.Length; i++)
		{
			arrayImageHeart[i].color = Color.white;
		}

		// 各bool変数の初期化
		isMove = false;
		isDirectionLeft = true;
		isFlying = false;
		isRising = false;
		isDamaged = false;

		// Re-enables collision, which Damage switches off.
		Rigid2DBody.simulated = true;

		// 初期位置へ
		tmpMove = transform.position;
		// x and y come from the left pedestal; z is kept.
		tmpMove.x = TransLeftPedestal.position.x;
		tmpMove.y = TransLeftPedestal.position.y;
		transform.position = tmpMove;

		// Body,foot,hip等の回転や移動などを初期化
		tmpMove = TransBody.localPosition;
		tmpMove.y = posYDefaultBody;
		TransBody.localPosition = tmpMove;
		transform.localScale = directionRight;

		TransLeftFoot.localPosition = posXDefaultLeftFoot;
		TransLeftFoot.rotation = Quaternion.identity;
		SprRenLeftFoot.sprite = SpriteWalkFoot;

		TransRightFoot.localPosition = posXDefaultRightFoot;
		TransRightFoot.rotation = Quaternion.identity;
		SprRenRightFoot.sprite = SpriteWalkFoot;
		

		// ボタンの配置を初期化
		GameObjectButtonLeftMove.SetActive(true);
		GameObjectButtonRightMove.SetActive(true);
		GameObjectButtonPunch.SetActive(true);
		GameObjectButtonFlyAndFall.SetActive(true);
		GameObjectButtonFlyImage.SetActive(true);
		GameObjectButtonFallImage.SetActive(false);
		GameObjectButtonBackStageSelect.SetActive(true);
	}

	// 歩いている状態で敵の攻撃にあたったときのダメージ処理
	public void Damage()
	{
		// 無敵状態の解除時間以外にダメージを受けないように
		if (!isDamaged)
		{
			// Set first so further trigger hits during the blink or the death run are ignored
			// until OnCompleteStelth clears it.
			isDamaged = true;

			// 敵に触れられないように
			Rigid2DBody.simulated = false;

			// プレイヤーのHpを減少しUIに反映
			arrayImageHeart[hp - 1].DOFade(0, 1);
			// The heart is picked before decrementing. With hp 3, index 2 fades and hp becomes 2.
			hp--;

			if (hp > 0)
			{
				AudioManager.Instance.PlaySE(AUDIO.SE_PLAYERDAMAGED, 0f);

				// カメラの震える処理
				Sequence sequenceShake = DOTween.Sequence();
				// The camera moves right by widthCameraShake, then the same distance left over
				// twice the time, then back. The target positions are read when the sequence is
				// built.
				sequenceShake
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x + widthCameraShake, secCameraShake))
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x - widthCameraShake, secCameraShake * 2))
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x, secCameraShake))
					.SetId(tweenID_damage);

				// ダメージを受けた時無敵状態になる処理
				Sequence sequenceStelth = DOTween.Sequence();

				// Each pass hides the body, waits, shows it and waits again. The zero-duration
				// tweens only serve as timed hooks for the OnPlay callbacks. With 3 passes of 0.1
				// s intervals the blink lasts 0.6 s.
				for (int i = 0; i < numChangeStelth; i++)
				{
					sequenceStelth.Append(transform.DOMoveZ(transform.localPosition.z, 0).OnPlay(() => TransBody.gameObject.SetActive(false)))
						.AppendInterval(secChangeStelth)
						.Append(transform.DOMoveZ(transform.localPosition.z, 0).OnPlay(() => TransBody.gameObject.SetActive(true)))
						.AppendInterval(secChangeStelth);
				}

				// Only when the blink ends are isDamaged cleared and collision possibly restored.
				sequenceStelth.OnComplete(OnCompleteStelth).SetId(tweenID_damage);
			}
			else
			{
				AudioManager.Instance.FadeOutBGM(1.5f);
				Manager.isGameOver = true;

				// The duration scales with the distance to the off-screen point x = -11. From x =
				// -3 that gives 8 × 0.125 = 1, and the move below uses a quarter of it, 0.25 s.
				float tmpSecGameOver = (transform.position.x + 11f) * 0.125f;

				// 移動、上昇下降、煙の処理を止める
				isMove = false;
				// Walk, flight and smoke tweens are killed, and the smoke is made transparent
				// because a killed fade would leave it half visible.
				DOTween.Kill(tweenID_walk);
				DOTween.Kill(tweenID_flyAndFall);
				DOTween.Kill(tweenID_smokeFall);
				SprRenLeftSmoke.color = new Color(0, 0, 0, 0);
				SprRenRightSmoke.color = new Color(0, 0, 0, 0);

				// ボタンを無効にする
				GameObjectButtonLeftMove.SetActive(false);
				GameObjectButtonRightMove.SetActive(false);
				GameObjectButtonPunch.SetActive(false);
				GameObjectButtonFlyAndFall.SetActive(false);
				GameObjectButtonBackStageSelect.SetActive(false);

				// 画面左外へ移動させ、カメラを震わせた後コンティニュー画面へ
				Sequence sequenceGameOver = DOTween.Sequence();
				// This sequence has no ID, so StopAllDOTWeen does not stop it. It ends by handing
				// over to the manager's continue panel.
				sequenceGameOver
					.Append(transform.DOMoveX(-11f, tmpSecGameOver * 0.25f).SetEase(Ease.Linear))
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x + widthCameraShake, secCameraShake))
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x - widthCameraShake, secCameraShake * 2))
					.Append(Camera.main.transform.DOMoveX(Camera.main.transform.position.x, secCameraShake))
					.AppendInterval(1f)
					.OnComplete(() => Manager.FadeInPanelContinue());
			}
		}
	}

	// 無敵状態から戻ったとき
	void OnCompleteStelth()
	{
		// Collision comes back only if the stage hasn't finished, so a player still blinking at
		// the finish stays untouchable.
		isDamaged = false;

		if (!Manager.isStageFinish)
		{
			// 敵との当たり判定を戻す
			Rigid2DBody.simulated = true;
		}
	}

	// 左右移動ボタンを押されたときの処理
	public void PushButtonMove(bool moveLeft)
	{
		SequenceWalk = DOTween.Sequence();

		// A press while already moving does nothing, so only one direction is active at a time.
		if (!isMove)
		{
			isMove = true;

			// もう片方の移動ボタンを無効にする
			// 移動方向によって足が回転することでスプライトがおかしくなることを防ぐ
			if (moveLeft)
			{
				// Hiding the opposite button blocks the other direction until PullButtonMove shows
				// both again.
				GameObjectButtonRightMove.SetActive(false);
				isDirectionLeft = true;
				transform.localScale = directionLeft;

				if (!isFlying)
				{
					TransLeftFoot.Rotate(angleWalkLeftFoot);
					TransRightFoot.Rotate(angleWalkRightFoot);
				}
			}
			else
			{
				GameObjectButtonLeftMove.SetActive(false);
				isDirectionLeft = false;
				transform.localScale = directionRight;
				if (!isFlying)
				{
					TransLeftFoot.Rotate(angleWalkLeftFoot);
					TransRightFoot.Rotate(angleWalkRightFoot);
				}
			}

			// 上昇中でないなら歩くアニメーションを開始
			if (!isFlying)
			{
				// This is an infinite loop (-1) under tweenID_walk. The feet swap angle and x each
				// cycle, and the walk SE plays when the left foot's rotation completes. It runs
				// until something kills that ID.
				SequenceWalk
				.Append(
					TransLeftFoot.DOLocalRotate(angleWalkRightFoot, secFootTween).SetEase(Ease.Linear).OnComplete(PlaySEWalk)
				)
				.Join(TransLeftFoot.DOLocalMoveX(posXDefaultRightFoot.x, secFootTween).SetEase(Ease.Linear))
				.Join(TransRightFoot.DOLocalRotate(angleWalkLeftFoot, secFootTween).SetEase(Ease.Linear))
				.Join(TransRightFoot.DOLocalMoveX(posXDefaultLeftFoot.x, secFootTween).SetEase(Ease.Linear))
				.SetLoops(-1).SetId(tweenID_walk);
			}
		}
	}

	void PlaySEWalk()
	{
		AudioManager.Instance.PlaySE(AUDIO.SE_WALK, 0);
	}

	// 左右移動ボタンを離したときの処理
	public void PullButtonMove()
	{
		// The feet return to their default position and zero rotation, so the next press starts
		// from the same pose.
		DOTween.Kill(tweenID_walk);
		GameObjectButtonLeftMove.SetActive(true);
		GameObjectButtonRightMove.SetActive(true);
		isMove = false;

		TransLeftFoot.localPosition = posXDefaultLeftFoot;
		TransLeftFoot.rotation = Quaternion.identity;
		TransRightFoot.localPosition = posXDefaultRightFoot;
		TransRightFoot.rotation = Quaternion.identity;
	}

	// 上昇下降ボタンを押したときの処理
	public void PushButtonFly()
	{
		// Running walk and rise/fall tweens are killed first, so a press in mid-air reverses from
		// the current height.
		DOTween.Kill(tweenID_walk);
		DOTween.Kill(tweenID_flyAndFall);

		// 初回の押し時のみ
		if (!isFlying)
		{
			CancelInvoke("PlaySEWalk");

			isFlying = true;

			// The flying-foot sprite stays until OnCompleteTweenFall restores the walking one.
			SprRenLeftFoot.sprite = SpriteFlyFoot;
			SprRenRightFoot.sprite = SpriteFlyFoot;

			TransLeftFoot.localPosition = posXDefaultLeftFoot;
			TransLeftFoot.rotation = Quaternion.identity;
			TransRightFoot.localPosition = posXDefaultRightFoot;
			TransRightFoot.rotation = Quaternion.identity;
		}

		if (!isRising)
		{
			GameObjectButtonFlyImage.SetActive(false);
			GameObjectButtonFallImage.SetActive(true);

			isRising = true;

			// The duration is proportional to the remaining distance, so the speed stays constant.
			// With heightFlyMax 3, body y 1 and rateFlySpeed 0.5, the rise takes 1 s.
			tmpSecFlyAndfall = heightFlyMax - TransBody.localPosition.y;
			TransBody.DOLocalMoveY(heightFlyMax, tmpSecFlyAndfall * rateFlySpeed).SetId(tweenID_flyAndFall);

			// The old smoke loop is killed before restarting, so only one runs.
			DOTween.Kill(tweenID_smokeFall);
			StartSmokeFall();
		}
		else
		{
			GameObjectButtonFlyImage.SetActive(true);
			GameObjectButtonFallImage.SetActive(false);

			isRising = false;

			// The body falls back to its resting y at the same rate. OnCompleteTweenFall runs only
			// if no later press kills this tween first.
			tmpSecFlyAndfall = TransBody.localPosition.y - posYDefaultBody;
			TransBody.DOLocalMoveY(posYDefaultBody, tmpSecFlyAndfall * rateFlySpeed).SetId(tweenID_flyAndFall).OnComplete(OnCompleteTweenFall);
		}
	}

	// Tweenのループで煙を出して消す処理を開始し処理を行う
	private void StartSmokeFall()
	{
		// This restarts itself from OnComplete while isRising is true. After a fall begins, the
		// current puff finishes and no new one starts.
		if (isRising)
		{
			// 左側の噴出口から出る煙
			tmpSmokePos = TransLeftSmoke.position;
			// Only x and y snap to the nozzle; z is kept.
			tmpSmokePos.x = TransLeftNozzle.position.x;
			tmpSmokePos.y = TransLeftNozzle.position.y;
			TransLeftSmoke.position = tmpSmokePos;
			SprRenLeftSmoke.color = Color.white;

			// 右側の噴出口から出る煙
			tmpSmokePos = TransRightSmoke.position;
			tmpSmokePos.x = TransRightNozzle.position.x;
			tmpSmokePos.y = TransRightNozzle.position.y;
			TransRightSmoke.position = tmpSmokePos;
			SprRenRightSmoke.color = Color.white;

			SequenceSmokeFall = DOTween.Sequence();
			SequenceSmokeFall
				.Append(TransLeftSmoke.DOMoveY(TransLeftSmoke.position.y - heightSmokeFall, secSmokeFall).SetEase(Ease.Linear))
				.Join(SprRenLeftSmoke.DOFade(0, secSmokeFall))
				.Join(TransRightSmoke.DOMoveY(TransRightSmoke.position.y - heightSmokeFall, secSmokeFall).SetEase(Ease.Linear))
				.Join(SprRenRightSmoke.DOFade(0, secSmokeFall))
				.SetId(tweenID_smokeFall)
				.OnComplete(StartSmokeFall);
		}
	}

	// 上昇下降が終了したときの処理
	void OnCompleteTweenFall()
	{
		// Landing ends flight, and if a move button is still held, walking resumes with the same
		// loop as PushButtonMove.
		isFlying = false;

		SprRenLeftFoot.sprite = SpriteWalkFoot;
		SprRenRightFoot.sprite = SpriteWalkFoot;

		// 上昇下降が終わったときボタンが押されている場合歩くアニメーションを開始
		if (isMove)
		{
			// 上昇下降での足での回転を直す
			TransLeftFoot.Rotate(angleWalkLeftFoot);
			TransRightFoot.Rotate(angleWalkRightFoot);

			SequenceWalk = DOTween.Sequence()
				.Append(
					TransLeftFoot.DOLocalRotate(angleWalkRightFoot, secFootTween).SetEase(Ease.Linear).OnComplete(PlaySEWalk)
				)
				.Join(TransLeftFoot.DOLocalMoveX(posXDefaultRightFoot.x, secFootTween).SetEase(Ease.Linear))
				.Join(TransRightFoot.DOLocalRotate(angleWalkLeftFoot, secFootTween).SetEase(Ease.Linear))
				.Join(TransRightFoot.DOLocalMoveX(posXDefaultLeftFoot.x, secFootTween).SetEase(Ease.Linear))
				.SetLoops(-1).SetId(tweenID_walk);
		}
	}

    // 上昇、下降中に死んだが、当たり判定を再び付けたくない時のメソッド
	public void SetFalseRigidBodySimulated()
	{
        Rigid2DBody.simulated = false;
	}

	//プレイヤーのHpを取得
	public int ReturnPlayerHP()
	{
		return hp;
	}

    // ステージが終了し、画面が暗転したときに、DOTweenがキャンセルしてしまう関係上、
    // Playerのすべてのtweenを止めるメソッド
	public void StopAllDOTWeen()
	{
		// Kills every ID this class uses, including the damage shake and blink. Sequences without
		// an ID are left running.
		DOTween.Kill(tweenID_flyAndFall);
		DOTween.Kill(tweenID_smokeFall);
		DOTween.Kill(tweenID_walk);
		DOTween.Kill(tweenID_damage);
	}

    // ステージが終了したときの歩き表現
	public void StartWalkToScreenOutsideRight()
	{
		// One sequence is built: an optional fall to the ground, then the walk to x = 11.
		Sequence sequence = DOTween.Sequence();

        // 上昇中、落下中なら落下させ、表現が細かくなるのを防ぐ
		if (isFlying)
		{
			isRising = false;
			DOTween.Kill(tweenID_flyAndFall);

			// The fall time uses the normal fall rate, remaining height × rateFlySpeed.
			float height = TransBody.localPosition.y - posYDefaultBody;
			sequence.Append(TransBody.DOLocalMoveY(posYDefaultBody, height * rateFlySpeed).OnComplete(OnCompleteTweenFall));
		}

		// The time is distance × 0.35, so from x = 1 the walk to 11 takes 3.5 s at constant speed.
		float distance = 11 - transform.position.x;
		sequence
			.Append(transform.DOMoveX(11, distance * 0.35f).SetEase(Ease.Linear).OnPlay(OnPlayStartWalkToScreenOutsideRight).OnComplete(OnCompleteWalkToScreenOutsideRight));
	}			

    // ステージ終了後の歩く処理
	void OnPlayStartWalkToScreenOutsideRight()
	{
		// Runs when the move to x = 11 starts. It faces right and starts a walk loop without the
		// walk SE.
		transform.localScale = directionRight;
		TransLeftFoot.rotation = Quaternion.identity;
		TransRightFoot.rotation = Quaternion.identity;
		TransLeftFoot.Rotate(angleWalkLeftFoot);
		TransRightFoot.Rotate(angleWalkRightFoot);

		SequenceWalk = DOTween.Sequence()
			.Append(
				TransLeftFoot.DOLocalRotate(angleWalkRightFoot, secFootTween).SetEase(Ease.Linear)
			)
			.Join(TransLeftFoot.DOLocalMoveX(posXDefaultRightFoot.x, secFootTween).SetEase(Ease.Linear))
			.Join(TransRightFoot.DOLocalRotate(angleWalkLeftFoot, secFootTween).SetEase(Ease.Linear))
			.Join(TransRightFoot.DOLocalMoveX(posXDefaultLeftFoot.x, secFootTween).SetEase(Ease.Linear))
			.SetLoops(-1).SetId(tweenID_walk);
	}

	void OnCompleteWalkToScreenOutsideRight()
	{
		// The looping walk is stopped before control passes to the manager.
		DOTween.Kill(tweenID_walk);

		// ステージ終了後の処理へ
		Manager.GoEndingScene();
	}
}
