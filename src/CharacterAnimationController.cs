/*
 * Turns motion requests for one character into Animator state changes on the character's model and
 * on a cloned copy of it. Callers queue a request with PlayAnimation, which stores the motion,
 * speed and repeat count and, when forced, applies it at once. UpdateAnimation later filters the
 * request by game state, pause and the fixed flag, then hands it to SetAnimation, which picks a
 * normal or fast state hash and plays it on both animators. SetClone must run before any playback
 * because it builds the hash tables and queues the first motion. The Animator property must also
 * be set before Start.
 */
using UnityEngine;
using DefineEnum;

public class CharacterAnimationController : MonoBehaviour
{
	[SerializeField]
	private Player player;

	/*アニメーションのID*/
	private int[] mStates = new int[46];

	/*高速再生用Rapid*/
	private int[] mRapidStates = new int[46];
	/// <summary>
	/// Motion last applied by SetAnimation. SetClone sets it to OUJI_MOT_MAX so the first real
	/// motion differs from it.
	/// </summary>
	public OUJI_MOT mCurrentAnimationID = OUJI_MOT.None;
	private Animator mAnimator;
	public Animator mClonedAnimator;
	public float mCurrentSpeed;
	private GlobalWork gWork;

	public GameObject mClonedCharacter;
	private Transform clonedTransform;

	private bool isInitCheck;

	[System.NonSerialized]
	public int mCurrentStateID;

	/// <summary>
	/// This is the pending request read by UpdateAnimation. PlayAnimation, UpdateAnimation and
	/// sCheckPause all overwrite it, and it stays set after it has been applied.
	/// </summary>
	[System.NonSerialized]
	public OUJI_MOT reqAnimationID;
	private float    reqSpeed;
	private int      reqRepeat;
	private bool     reqForce;

	/// <summary>
	/// While true, unforced requests are still stored, but UpdateAnimation returns before applying
	/// them. Forced requests are not held back by it.
	/// </summary>
	[System.NonSerialized]
	public bool animFixed;
	/// <summary>
	/// Request saved by PauseAnimation and played again by ResumeAnimation.
	/// </summary>
	private OUJI_MOT saveAnimationID;
	private float    saveSpeed;
	private int      saveRepeat;

    private float reqDelayTime;

	/// <summary>
	/// Write-only. The main model's Animator must be assigned through this before Start runs,
	/// because Start sets its update mode.
	/// </summary>
	public Animator Animator{
		set {
			mAnimator = value ;
		}
	}

	/// <summary>
	/// UnscaledTime keeps the main model animating when Time.timeScale is 0 or scaled. The clone
	/// animator's update mode is not changed here.
	/// </summary>
	void Start ()
	{
        gWork = GlobalWork.Instance;
        isInitCheck = true;
        animFixed = false;
        reqDelayTime = 0;
		mAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
	}

	/// <summary>
	/// キャラモデルのアニメーション情報をクローンにも適応
	/// </summary>
	/// <param name="cloneCharacter">クローンキャラ</param>
	/// <param name="clonedAnimator">クローンのアニメーター</param>
	public void SetClone(GameObject cloneCharacter, Animator clonedAnimator){
		//クローンは参照のみ
		mClonedCharacter = cloneCharacter;
		mClonedAnimator = clonedAnimator;
		clonedTransform = mClonedCharacter.transform;

		// Each state name is hashed into the slot indexed by its motion enum value, so
		// mStates[(int)id] gives the state for a motion. Slots not listed stay 0.
		mStates[(int)OUJI_MOT.OUJI_MOT_STOP1]            = Animator.StringToHash("stop1");
		mStates[(int)OUJI_MOT.OUJI_MOT_STOP2]            = Animator.StringToHash("stop2");
		mStates[(int)OUJI_MOT.OUJI_MOT_WALK_SLOW]        = Animator.StringToHash("walk_slow");
		mStates[(int)OUJI_MOT.OUJI_MOT_WALK_F]           = Animator.StringToHash("walk_f");
		mStates[(int)OUJI_MOT.OUJI_MOT_WALK_B]           = Animator.StringToHash("walk_b");
		mStates[(int)OUJI_MOT.OUJI_MOT_WALK_R_SIDE]      = Animator.StringToHash("walk_r_side");
		mStates[(int)OUJI_MOT.OUJI_MOT_WALK_L_SIDE]      = Animator.StringToHash("walk_l_side");
		mStates[(int)OUJI_MOT.OUJI_MOT_DASH_START]       = Animator.StringToHash("dash_start");
		mStates[(int)OUJI_MOT.OUJI_MOT_DASH]             = Animator.StringToHash("dash");
		mStates[(int)OUJI_MOT.OUJI_MOT_DASH_END]         = Animator.StringToHash("dash_end");
		mStates[(int)OUJI_MOT.OUJI_MOT_SLOPE]            = Animator.StringToHash("slope");
		mStates[(int)OUJI_MOT.OUJI_MOT_ROLLDOWN]         = Animator.StringToHash("rolldown");
		mStates[(int)OUJI_MOT.OUJI_MOT_ROLLDOWN_TURN]    = Animator.StringToHash("rolldown_turn");
		mStates[(int)OUJI_MOT.OUJI_MOT_HABIT_F]          = Animator.StringToHash("habit_f");
		mStates[(int)OUJI_MOT.OUJI_MOT_HABIT_R]          = Animator.StringToHash("habit_r");
		mStates[(int)OUJI_MOT.OUJI_MOT_HABIT_L]          = Animator.StringToHash("habit_l");
		mStates[(int)OUJI_MOT.OUJI_MOT_TURN_L]           = Animator.StringToHash("turn_l");
		mStates[(int)OUJI_MOT.OUJI_MOT_TURN_R]           = Animator.StringToHash("turn_r");
		mStates[(int)OUJI_MOT.OUJI_MOT_BRAKE_F]          = Animator.StringToHash("brake_f");
		mStates[(int)OUJI_MOT.OUJI_MOT_BRAKE_B]          = Animator.StringToHash("brake_b");
		mStates[(int)OUJI_MOT.OUJI_MOT_BRAKE_L]          = Animator.StringToHash("brake_l");
		mStates[(int)OUJI_MOT.OUJI_MOT_BRAKE_R]          = Animator.StringToHash("brake_r");
		mStates[(int)OUJI_MOT.OUJI_MOT_WATER]            = Animator.StringToHash("water");
		mStates[(int)OUJI_MOT.OUJI_MOT_LOOKUP]           = Animator.StringToHash("lookup");
		mStates[(int)OUJI_MOT.OUJI_MOT_JUMP_START]       = Animator.StringToHash("jump_start");
		mStates[(int)OUJI_MOT.OUJI_MOT_JUMP]             = Animator.StringToHash("jump");
		mStates[(int)OUJI_MOT.OUJI_MOT_PHOTO]            = Animator.StringToHash("photo");
		mStates[(int)OUJI_MOT.OUJI_MOT_STAIRS]           = Animator.StringToHash("stairs");
		mStates[(int)OUJI_MOT.OUJI_MOT_LOOK_AROUND]      = Animator.StringToHash("lookaround");
		mStates[(int)OUJI_MOT.OUJI_MOT_REST]             = Animator.StringToHash("rest");
		mStates[(int)OUJI_MOT.OUJI_MOT_SURPRISE]         = Animator.StringToHash("surprise");
		mStates[(int)OUJI_MOT.OUJI_MOT_SHOCK]            = Animator.StringToHash("shock");
		mStates[(int)OUJI_MOT.OUJI_MOT_HANG]             = Animator.StringToHash("hang");
		mStates[(int)OUJI_MOT.OUJI_MOT_PRESENT]          = Animator.StringToHash("present");
		mStates[(int)OUJI_MOT.OUJI_MOT_RESTIVE]          = Animator.StringToHash("restive");
		mStates[(int)OUJI_MOT.OUJI_MOT_PLESURE]          = Animator.StringToHash("plesure");
		mStates[(int)OUJI_MOT.OUJI_MOT_VEX]              = Animator.StringToHash("vex");
		mStates[(int)OUJI_MOT.OUJI_MOT_WASHTUB]          = Animator.StringToHash("washtub");
		mStates[(int)OUJI_MOT.OUJI_MOT_PAIN]             = Animator.StringToHash("pain");
		mStates[(int)OUJI_MOT.OUJI_MOT_BYE]              = Animator.StringToHash("bye");
		mStates[(int)OUJI_MOT.OUJI_MOT_HABIT_B]          = Animator.StringToHash("habit_b");
		mStates[(int)OUJI_MOT.OUJI_MOT_SELECT_WALK]      = Animator.StringToHash("select_walk");
		mStates[(int)OUJI_MOT.OUJI_MOT_SELECT_FLY]       = Animator.StringToHash("select_fly");
		mStates[(int)OUJI_MOT.OUJI_MOT_REST_START]       = Animator.StringToHash("rest_start");
		mStates[(int)OUJI_MOT.OUJI_MOT_ATTACK]           = Animator.StringToHash("attack");
		mStates[(int)OUJI_MOT.OUJI_MOT_SHOCK_STAY]       = Animator.StringToHash("shock_stay");

		//通常のIdを一旦res配列に格納
		for (int i = 0; i < mRapidStates.Length; i++){
			// The fast table starts as a copy of the normal one, so motions without a fast variant
			// fall back to their normal state.
			mRapidStates[i] = mStates[i];
		}

		//前進・後退関係のみ高速版のステート名オーバーライド
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_WALK_F]      = Animator.StringToHash("walk_f_fast");
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_WALK_B]      = Animator.StringToHash("walk_b_fast");
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_WALK_R_SIDE] = Animator.StringToHash("walk_r_side_fast");
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_WALK_L_SIDE] = Animator.StringToHash("walk_l_side_fast");
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_TURN_L]      = Animator.StringToHash("turn_l_fast");
		mRapidStates[(int)OUJI_MOT.OUJI_MOT_TURN_R]      = Animator.StringToHash("turn_r_fast");

		// MAX and -1 match no applied motion, so the first SetAnimation sees a changed state and
		// calls Play.
		mCurrentAnimationID = OUJI_MOT.OUJI_MOT_MAX;
		mCurrentStateID = -1;
		reqAnimationID = mCurrentAnimationID;
		// The call is unforced, so water is only queued and is applied on the next
		// UpdateAnimation. It is accepted because the current and pending motions are MAX, which
		// no blocking rule matches.
		PlayAnimation(OUJI_MOT.OUJI_MOT_WATER, 1.0f, 1, false);
	}

	/// <summary>
	/// Both models freeze at their current frame. The next SetAnimation call sets the speed back to
	/// 1.0. The clone animator is used here too, so SetClone must have run first.
	/// </summary>
	public void Pause(){
		mAnimator.speed = 0;
		mClonedAnimator.speed = 0;
	}

	public void PauseAnimation(){

		// The guard keeps a second pause from overwriting the saved request with the idle that the
		// pause forces itself.
		if (!animFixed){
			// stateを保存
		    saveAnimationID = reqAnimationID;
		    saveSpeed       = reqSpeed;
		    saveRepeat      = reqRepeat;

		    // 停止命令
			PlayAnimation((reqAnimationID==OUJI_MOT.OUJI_MOT_JUMP)?OUJI_MOT.OUJI_MOT_JUMP:OUJI_MOT.OUJI_MOT_STOP1, 1.0f, 1, true);
			// The forced call above skips the fixed check in UpdateAnimation, so only later
			// unforced requests are held back by this flag.
			animFixed = true;
		}
    }

	public void ResumeAnimation(bool keepFixed = false){

        // Rest motions are not replayed. Instead, the player's rest flag and no-input counter are
        // cleared and the current motion is left as it is. Passing keepFixed true restores the
        // motion but keeps unforced requests blocked.
        if ((saveAnimationID != OUJI_MOT.OUJI_MOT_REST) && (saveAnimationID != OUJI_MOT.OUJI_MOT_REST_START))
        {
            // アニメパラメータ再生
            PlayAnimation(saveAnimationID, saveSpeed, saveRepeat, true);
        }
        else
        {
            // レストシーケンスが完了している可能性もある為、強制終了させる
            player.isRest = false;
            player.u16NoInputTime = 0;
        }

		//解除
		if(!keepFixed){		
			animFixed = false;
		}
	}

	/// <summary>
	/// Stores a request, or drops it when a blocking rule matches. A forced request skips every
	/// rule and is applied immediately through UpdateAnimation.
	/// </summary>
	public void PlayAnimation(OUJI_MOT animationID, float speed, int repeat, bool isForce = false){
        reqDelayTime = 0.0f;

        // Because && binds before ||, an unforced call is dropped in two cases. The first is when
        // the current or pending motion is REST or REST_START and the new one is STOP1 or
        // LOOK_AROUND. The second is when the current or pending motion is PLESURE, VEX or
        // WASHTUB, whatever is asked. Example: during REST, an unforced STOP1 is ignored but
        // WALK_F is stored.
        if (!isForce && 
            ((mCurrentAnimationID == OUJI_MOT.OUJI_MOT_REST) || (mCurrentAnimationID == OUJI_MOT.OUJI_MOT_REST_START) || (reqAnimationID == OUJI_MOT.OUJI_MOT_REST) || (reqAnimationID == OUJI_MOT.OUJI_MOT_REST_START)) &&
            ((animationID == OUJI_MOT.OUJI_MOT_STOP1) || (animationID == OUJI_MOT.OUJI_MOT_LOOK_AROUND)) ||
            !isForce && 
            (((mCurrentAnimationID == OUJI_MOT.OUJI_MOT_PLESURE) || (mCurrentAnimationID == OUJI_MOT.OUJI_MOT_VEX) || (mCurrentAnimationID == OUJI_MOT.OUJI_MOT_WASHTUB)) ||
            ((reqAnimationID == OUJI_MOT.OUJI_MOT_PLESURE) || (reqAnimationID == OUJI_MOT.OUJI_MOT_VEX) || (reqAnimationID == OUJI_MOT.OUJI_MOT_WASHTUB))))
        {
            // フラグが立っていなければ、受け入れない。
            // レスト中に通常のアイドルモーションを予約しても受け入れない。
            // 喜び・悔しがり・入浴のモーション中や予約中は受け入れない。
        }
        else
        {
		    reqAnimationID = animationID;
		    reqSpeed       = speed;
		    reqRepeat      = repeat;
		    reqForce       = isForce;

            // Resetting the state ID to -1 makes it differ from the new state, so SetAnimation
            // restarts the motion at time 0 even if it is already playing.
            if (isForce)
            {
                //即時反映
                mCurrentStateID = -1;
                UpdateAnimation();
            }
        }
	}

	/// <summary>
	/// Plays the state for a motion on both animators only when the chosen hash differs from the
	/// one last played, and sets the clone's local rotation at that point. When the state is
	/// unchanged, it only resets the animator speed. The requested speed chooses between normal and
	/// fast states, while the animator itself always runs at 1.0.
	/// </summary>
	private void SetAnimation(OUJI_MOT animationID, float speed, int repeat){

		// 3D モーション未対応 キャラの場合は return する。
        if (mStates[(int)animationID] == -1)
        {
            return;
        }

		int newStateID;
		// This is the default clone yaw in degrees. It is replaced below for turns, backward walk,
		// and forward walk with opposed stick Y values.
		float dir = -153.0f;
		float x = 0;
		float s = speed;	// speed 値書き換えます

		// Any speed above 1.0 selects the fast table. The fast turn yaws are 20 degrees apart from
		// the normal ones: -253 and -73 against -233 and -93.
		if (speed > 1.0f)
		{
			newStateID = mRapidStates[(int)animationID];
			switch (animationID)
			{
				// 速度が1.0より大きいときは高速版のステートを使います
				case OUJI_MOT.OUJI_MOT_TURN_R:      dir = -253.0f; break;
				case OUJI_MOT.OUJI_MOT_TURN_L:      dir = -73.0f; break;
				case OUJI_MOT.OUJI_MOT_WALK_F:
					// スティックの向きを考慮したモーション方向の調整を行う
					if (player.controllerLeftStickY < 0 &&  player.controllerRightStickY > 0) dir = 153.0f;
					else if (player.controllerRightStickY < 0 && player.controllerLeftStickY > 0) dir = -120.0f;
					break;
			}
		}
		else
		{
			newStateID = mStates[(int)animationID];
			switch (animationID)
			{
				// 速度が1.0以下の場合は通常のステートを使い、一部のアニメーションの向きを変えます
				case OUJI_MOT.OUJI_MOT_TURN_R:      dir = -233.0f; break;
				case OUJI_MOT.OUJI_MOT_TURN_L:      dir = -93.0f; break;
				case OUJI_MOT.OUJI_MOT_WALK_B:      dir = -100.0f; break;
				case OUJI_MOT.OUJI_MOT_WALK_F:
					// スティックの向きを考慮したモーション方向の調整を行う
					if (player.controllerLeftStickY < 0 && player.controllerRightStickY > 0) dir = 153.0f;
					else if (player.controllerRightStickY < 0 && player.controllerLeftStickY > 0) dir = -120.0f;
					break;
			}
		}

		//高速再生設定
		mCurrentSpeed = speed;
		// The animator always gets 1.0. The requested value is kept in mCurrentSpeed, and s holds
		// it for the comparison below.
		speed = 1.0f;

		//ステートまたは速度が違う場合 
		if(mCurrentStateID != newStateID || mCurrentSpeed != s){
			// Both Play calls start the state on layer 0 at normalized time 0.
			if(mAnimator){
				mAnimator.Play(newStateID, 0, 0);
				mAnimator.speed = speed;
			}

			if(mClonedAnimator != null){
				mClonedAnimator.Play(newStateID, 0, 0);
				mClonedAnimator.speed = speed;

				// 対戦時は向きを補正する
				if (gWork.u8GameInfoMode == GAMEINFO_MODE.GAMEINFO_MODE_VS)
				{
					// In VS mode the yaw is shifted by 313 degrees in total. The brake cases below
					// replace the yaw outright, so they do not keep this shift.
					dir += 153.0f;
					dir += 160.0f;
				}

				switch (animationID)
				{
					case OUJI_MOT.OUJI_MOT_BRAKE_F: dir = -97.5f; break;         // ブレーキ前進の角度を-97.5度に
					case OUJI_MOT.OUJI_MOT_BRAKE_B: x = -20.0f; dir = -140.0f; break;  // ブレーキ後退の角度を-140.0度に
					case OUJI_MOT.OUJI_MOT_BRAKE_L: dir = -150.0f; break;        // ブレーキ カーソル左の角度を-150度に "左側"
					case OUJI_MOT.OUJI_MOT_BRAKE_R: dir = -180.0f; break;        // ブレーキ カーソル右の角度を-180度に "右側"
				}

				// Worked example: in VS mode with playerNo 1, TURN_L at speed 0.5 gives -93 + 313
				// + 40 = 260. BRAKE_F for playerNo 1 gives -97.5 + 40 = -57.5.
				if (player.playerNo == 1) dir += 40;	// プレイヤー２のみ角度を+40度にする

				// エンディング用対応：原点回帰する
				if (gWork.playMission == GAMEINFO_MIS.ENDING)
				{
					x = 0f;
					dir = 0;
				}
				// Only the clone's rotation is set, and only when the state changes. The main
				// model's transform is not touched.
				clonedTransform.localEulerAngles = new Vector3(x, dir, 0);
			}
			// These are recorded only when Play ran, so an unchanged state keeps the stored IDs.
			mCurrentAnimationID = animationID;
			mCurrentStateID = newStateID;
		}
		else{
			// With the same state, this puts the speed back to 1.0 after Pause or the look-up hold
			// set it to 0.
			if(speed != mAnimator.speed){
				mAnimator.speed = speed;

				if(mClonedAnimator != null){
					mClonedAnimator.speed = speed;
				}
			}
		}
	}

	void Update ()
	{
        // During game over the animation is applied from here every frame. In other states this
        // component does not call UpdateAnimation itself.
        if (gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER)
        {
            //どうも遅らせると地味に当たり判定が残っていたらしく、敵にダメージを与えるバグが発生
            //待たずに呼んでしまうため、ここで無理やり呼ぶ
            UpdateAnimation();
        }
    }

	/// <summary>
	/// 個々のキャラクターの直接のアニメーション命令
	/// </summary>
	public void UpdateAnimation()
	{
		int stateID;

		// When reqForce is true, the game-state overrides and the pause and fixed checks are
		// skipped once. The flag is then cleared so later calls are filtered again.
		if(!reqForce == true){
			// Demo and tutorial-title states replace any pending request with WATER, and game
			// clear replaces it with SURPRISE.
			if (gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_DEMO || gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_TUTO_TITLE){
				reqAnimationID = OUJI_MOT.OUJI_MOT_WATER;
			}
			else if(gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR){
				reqAnimationID = OUJI_MOT.OUJI_MOT_SURPRISE;
			}

			// Water is kept against idle requests. The sCheckPause call also rewrites the request
			// to STOP1 during pause-like states before this check completes.
			if ((mCurrentAnimationID == OUJI_MOT.OUJI_MOT_WATER && (reqAnimationID == OUJI_MOT.OUJI_MOT_STOP1 || reqAnimationID == OUJI_MOT.OUJI_MOT_LOOK_AROUND)) || 
				sCheckPause() == true || animFixed)
				return;
		}
		else{
			reqForce = false;
		}

		// オープニングカメラ中は停止させる
		if (gWork.isOujiCameraShowing)
			return;
		
		// A request stopped by the opening-camera return above, even a forced one, stays in the
		// req fields with reqForce already cleared. A later call then applies it only if the
		// unforced checks pass.
		if (mStates[(int)reqAnimationID] != -1)
        {
			SetAnimation(reqAnimationID, reqSpeed, reqRepeat);
		}

		//見上げモーションはカメラ角度に合わせた位置で止める
		if(mCurrentAnimationID == OUJI_MOT.OUJI_MOT_LOOKUP){
			
			// The look-up motion is held still at a frame that follows the camera pitch, and the
			// frame is chosen again on every call while it is current.
			stateID = mStates[(int)mCurrentAnimationID];
			float normalizeTime = 0;
			Vector3 cameraAngle = gWork.camGame[0].gameObject.transform.localEulerAngles;
			float angle = cameraAngle.x;

			//カメラが上を向いている場合のみ再生位置を求める
			if(angle > 270){
				// A Euler x above 270 is an upward tilt of 360 - x degrees, spread over 60
				// degrees. For example, x = 330 gives 0.5, and x = 280 gives 80/60, which is
				// clamped to 1.0. An x at or below 270 keeps frame 0.
				normalizeTime = ((360 - angle) / 60);	//カメラの上下回転角度は-60〜60

				if (normalizeTime > 1.0f)
				{
					normalizeTime = 1.0f;
				}
			}

			// Speed 0 holds the pose. A later change of motion in SetAnimation sets it back to
			// 1.0.
			mAnimator.Play(stateID, 0, normalizeTime);
			mAnimator.speed = 0;

			// The clone only follows while its GameObject is active.
			if (mClonedAnimator != null && mClonedAnimator.gameObject.activeSelf) {
				mClonedAnimator.Play(stateID, 0, normalizeTime);
				mClonedAnimator.speed = 0;
			}
		}
	}

	/// <summary>
	/// ポーズ中
	/// </summary>
	bool sCheckPause()
	{
		// Pause, map change, game clear and VS result each count as a stop. During a stop, the
		// pending request becomes STOP1 at speed 1 unless it is SURPRISE. In jump camera mode the
		// request is left alone.
		int pauseFlg = Define.OFF;

		//ポーズ中
		if(gWork.u8Pause != 0){
			pauseFlg = Define.ON;
		}
		
		//マップチェンジ中
		if (gWork.u8SwMapChange != 0){	//int　:　0(false)
			pauseFlg = Define.ON;
		}		
		
		//ゲームクリア
		if (gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR)
		{
			pauseFlg = Define.ON;
		}

		//対戦リザルト
		if (gWork.u8State == GAMEINFO_STATE.GAMEINFO_STATE_VS_RESULT)
		{
			pauseFlg = Define.ON;
		}

		//停止中は驚き以外を待機モーションにする
        if(pauseFlg != 0){

			//ジャンプ中は例外
			if(player.GetCameraMode() == Player.eCameraMode.GAMECAM_MODE_JUMP)
				return false;

			// SURPRISE is kept so the game-clear request set in UpdateAnimation survives this
			// rewrite.
			if(reqAnimationID != OUJI_MOT.OUJI_MOT_SURPRISE){
				reqAnimationID = OUJI_MOT.OUJI_MOT_STOP1;
				reqSpeed       = 1.0f;
				reqRepeat      = 1;
			}
		}
		
		return false;
	}
}
