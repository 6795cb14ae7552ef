/*
 * Tilts this object each frame toward the katamari position held in GlobalWork, measured from
 * where the object stood at Start. One bearing is taken in the XY plane and another in the ZY
 * plane, and each is mapped to half an Euler angle.
 */
using UnityEngine;
using DefineEnum;

public class TutorialKingEye : MonoBehaviour {

	private GlobalWork gWork;
	private Vector3 basePosition;

	void Start () {
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		// Captured once, so the bearings stay measured from the starting spot even if the object
		// moves.
		basePosition = transform.position;
	}

	float Vector2Cross( Vector2 v1, Vector2 v2 ) {
		return v1.normalized.x * v2.normalized.y - ( v1.normalized.y * v2.normalized.x );
	}

	void LateUpdate() {
		float zAngle	= 0.0f;
		float xAngle	= 0.0f;
		Vector2 v1;
		Vector2 v2;
		float angle;

/////////////////////////
		v1	= new Vector2(basePosition.x, basePosition.y);
		v2	= new Vector2(gWork.katamariPosition.x, gWork.katamariPosition.y);
		Vector2 dir	= v2 - v1;
		angle	= Mathf.Atan2(dir.y, dir.x);
		xAngle	= angle * Mathf.Rad2Deg;


/////////////////////////
		v1	= new Vector2(basePosition.z, basePosition.y);
		v2	= new Vector2(gWork.katamariPosition.z, gWork.katamariPosition.y);
		dir	= v2 - v1;
		angle	= Mathf.Atan2(dir.y, dir.x);
		zAngle	= angle * Mathf.Rad2Deg;
		zAngle += 15.0f;

		// With the target straight above, both bearings are 90; zAngle becomes 105, giving an X
		// rotation of -97.5 and a Z rotation of 90.
		transform.rotation = Quaternion.Euler( (90.0f + zAngle ) * -0.5f, 0, ( 90.0f + xAngle ) * 0.5f );
	}

}
