/*
 * Keeps a mark on one player's katamari while that player is submerged and the game is not paused.
 * Each frame it turns the mark toward the main camera, moves it onto the katamari and sizes it
 * from the katamari diameter.
 */
using UnityEngine;

public class KatamriMarkBillboard : MonoBehaviour {

	MeshRenderer mr;
	[SerializeField]
	int playerNo;
	Transform muTransform;
	GlobalWork gWork;
	bool init = false;

	void Start () {
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
		mr = gameObject.GetComponent<MeshRenderer>();
		muTransform = transform;
	}
	
	void LateUpdate () {
		// A NaN, infinite or zero radius hides the mark and returns before the position or scale
		// is touched.
		if(float.IsNaN(gWork.katamariRadius[playerNo]) || float.IsInfinity(gWork.katamariRadius[playerNo]) || gWork.katamariRadius[playerNo] == 0)
		{
			if(mr.enabled)
			{
				mr.enabled = false;
			}
			return;
		}


        if (gWork.player[playerNo].IsSubmerge && gWork.u8Pause == Define.OFF)
        {
            if (!mr.enabled)
            {
                mr.enabled = true;
            }

            if (Camera.main != null)
            {
                Vector3 lookPosition = Camera.main.transform.position;
                transform.LookAt(lookPosition);
            }

            muTransform.position = gWork.player[playerNo].KatamariTransform.position;

            // Size only grows: it is reapplied only when the radius beats the largest value seen
            // so far. The initial -1 lets the first valid radius apply.
            if (scale < gWork.katamariRadius[playerNo])
            {
                scale = gWork.katamariRadius[playerNo];
                // Example: a diameter of 100 gives 100 × 0.0082 × 1.1 = 0.902 on each axis.
                float _scale = gWork.katamariDiameter[playerNo] * 0.0082f;
                _scale *= 1.1f;
                // Z is negated, which mirrors the mesh along the forward axis that LookAt pointed
                // at the camera.
                muTransform.localScale = new Vector3(_scale, _scale, -_scale);
            }
        }
        else
        {
            if (mr.enabled)
            {
                mr.enabled = false;
            }
        }
	}

	/// <summary>
	/// Largest katamari radius applied so far.
	/// </summary>
	float scale = -1;
}
