/*
 * Drops an object from above a target character and pulls it down a little more each frame. When
 * it reaches a height just above that character, it bounces once with a random sideways and
 * backward push, and plays a motion and a sound effect on that player. It then destroys itself
 * once a one-second wait and that motion have both finished. The target index selects the
 * character clone that supplies scale and position, as well as the camera and player used.
 */
using UnityEngine;

public class TaraiController : MonoBehaviour {
		float	_TARAI_POSI_Y	= 1.2f;
		float	_TARAI_BOUND_Y	= 0.45f;

		float	_TARAI_GRAV		= -0.0008f;
		float	_TARAI_REFLECT	= 0.7f;

		float	_TARAI_SCALE	= 0.3f;
	public int	target;
	private Vector3	vecAdd;
	private bool	isRefrect;
	private GlobalWork gWork;
	private float 		checkWait;
	// Use this for initialization
	void Start () {
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		float	scl	= gWork.manHUD.mCharacterClone[target].transform.localScale.x;
		transform.localScale= new Vector3( scl, scl, scl );
		// The start height is 1.2 * scl * 8 above the character, so with scl 1 the object begins
		// 9.6 units up.
		transform.localPosition = gWork.manHUD.mCharacterClone[target].transform.localPosition + new Vector3( 0.0f, _TARAI_POSI_Y * scl * 8.0f, 0.0f );
		// Random.Range with ints excludes the upper bound, so the tilt is -30, 0 or 30 degrees.
		transform.localEulerAngles	= new Vector3( 0.0f, 0.0f, -30.0f + Random.Range(0,3)*30 );
		isRefrect	= false;
		vecAdd	= new Vector3( 0,0,0 );

	}
	
	// Update is called once per frame
	void Update () {
		float	scl	= gWork.manHUD.mCharacterClone[target].transform.localScale.x;

		// Velocity changes once per frame and is not scaled by Time.deltaTime; with scl 1 it drops
		// by 0.008 each frame.
		vecAdd	+= new Vector3( 0, _TARAI_GRAV * scl * 10.0f, 0 );
		transform.localPosition += vecAdd;

		if( isRefrect == false ){
			// The bounce line is 0.45 * scl * 2.5 above the character, which is 1.125 units at scl
			// 1.
			if( this.transform.localPosition.y <= gWork.manHUD.mCharacterClone[target].transform.localPosition.y + _TARAI_BOUND_Y * scl * 2.5f ){
				float	bef_y	= vecAdd.y;

				// 直交アベクトルにかかるベクトルの方向を決める。スリップなどの効果を表します。
				if( Random.Range(0, 2) == 0 ){
					vecAdd	+= gWork.camGame[target].transform.right * -0.01f * scl * 2.5f;
				} else {
					vecAdd	+= gWork.camGame[target].transform.right *  0.01f * scl * 2.5f;
				}
				vecAdd	+= gWork.camGame[target].transform.forward * -0.01f * scl * 2.5f;

				// The rising speed is 0.28 of the falling speed, so -0.1 becomes 0.028.
				vecAdd.y	= -bef_y * _TARAI_REFLECT	/ 2.5f;			// 高さ反射

				isRefrect	= true;

				gWork.player[target].CharacterAnimController.mCurrentStateID = -1;
				gWork.player[target].CharacterAnimController.PlayAnimation( DefineEnum.OUJI_MOT.OUJI_MOT_WASHTUB, 1, 1, true );

				checkWait = 1.0f;
				SingletonMonoBehaviour<SoundController>.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.CommonBank, 17, false, 1f);

			}
		} else {
			// After the bounce the object keeps moving under the same pull. It is removed only
			// once checkWait reaches zero and, if that motion is still current, after it has
			// played to the end.
			checkWait	-= Time.deltaTime;

			if( checkWait > 0.0f )	return;
			if( gWork.player[target].CharacterAnimController.mCurrentAnimationID == DefineEnum.OUJI_MOT.OUJI_MOT_WASHTUB ){
				if( gWork.player[target].CharacterAnimController.mClonedAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f )	return;

				// タライからバスタオルに持ち替えて出てくる
				gWork.player[target].CharacterAnimController.PlayAnimation( DefineEnum.OUJI_MOT.OUJI_MOT_VEX, 1, 1, true );
			}
			// タライ削除
			Destroy( this.gameObject );
		}
	}
}
