/*
 * Casts a ray along the segment point0→point1 against a layer mask picked from callType and
 * includeObjects, and stores hit points, normals and attribute codes in fixed static arrays that
 * the Get methods read by index. With includeObjects it records hits from nearest to farthest and
 * returns how many; otherwise it keeps only the nearest hit whose attribute passes a filter and
 * returns that attribute, or -1. The getters reflect only the latest DoHit call, because cacheNum
 * is reset on each call. When cacheHitPoints is set, every call's inputs are also appended to
 * hitPointCache.
 */
using UnityEngine;
using PMod.Simulation;
using System.Collections.Generic;

public class CollisionHelper : MonoBehaviour {
	private static DeterminismTest dt = SingletonMonoBehaviour<DeterminismTest>.Instance;
	private static RaycastHit[]	allHits;
	private static int			layerProp;
	private static int			layerDefault;
	private static int			layerStageObject;
	private static int			layerWater;
	private static RaycastHit	closestHit;

	/// <summary>
	/// Defaults to true, so every DoHit call appends one HitData entry and the list grows until
	/// ClearHitPointCache is called.
	/// </summary>
	public static bool cacheHitPoints = true;
	private static List<HitData> hitPointCache = new List<HitData> ();

	/// <summary>
	/// Results of the most recent DoHit; only the first cacheNum entries are current, and later
	/// slots keep values from earlier calls.
	/// </summary>
	private static Vector3[]	cachePoint	= new Vector3[20];
	private static Vector3[]	cacheNormal	= new Vector3[20];
	private static int[]		cacheType	= new int[20];
	private static int			cacheNum;

	/// <summary>
	/// Returns the array object itself, so the caller sees what later DoHit calls write into it.
	/// </summary>
	public static int[] GetCacheType(){
		return cacheType;
	}

	public static List<HitData> GetHitDataCache(){
		return hitPointCache;
	}

	public struct HitData {
		public Vector3 point0;
		public Vector3 point1;
		public bool includeObjects;
		public int callType;
	}

	public static void ClearHitPointCache(){
		hitPointCache.Clear ();
	}

	private class RaycastCache{
		public Vector3 point0;
		public Vector3 point1;//開始位置
		public Vector3 point;//Hit位置
		public Vector3 normal;//法線
		public int type;//Hitアレビュート
		public int layer;//Defaultか含める
		public int user;//使われているか
		public int minAttr;//Hit種類でbreak条件が変わるため

	}

	private static List<RaycastCache> listRaycastCache = new List<RaycastCache> ();

	public static void ClearCache(){
		listRaycastCache = new List<RaycastCache> ();
	}

	/// <summary>
	/// Each call lowers every positive user counter by one, so an entry whose counter starts at 3
	/// reaches 0 after three calls.
	/// </summary>
	public static void CheckCache(){
		int numUsed = 0;
		for (int i = 0; i < listRaycastCache.Count; i++) {
			RaycastCache r = listRaycastCache [i];
			if (r.user > 0) {
				r.user--;
				numUsed++;
			}
		}
	}

	public static int DoHit( Vector3 point0 , Vector3 point1 , bool includeObjects, bool drawHits , int callType ) {

		//ヒットポイントのキャッシュ
		if(cacheHitPoints){
			hitPointCache.Add (new HitData(){point0 = point0, point1 = point1, includeObjects = includeObjects, callType = callType});
		}

		//─────────────────────────────────────────────────────────────────────────
		//	初回
		//─────────────────────────────────────────────────────────────────────────
		if( allHits == null ) {
			// allHits also serves as the first-call flag; with a capacity of 10, RaycastNonAlloc
			// reports at most 10 hits per call.
			allHits = new RaycastHit[10];

			//レイヤー
			layerProp 			= LayerMask.GetMask ("Prop");
			layerDefault 		= LayerMask.GetMask ("Default");
			layerStageObject 	= LayerMask.GetMask ("StageObject");
			layerWater			= LayerMask.GetMask ("Water");


			closestHit = new RaycastHit ();


		}


		//─────────────────────────────────────────────────────────────────────────
		//	処理
		//─────────────────────────────────────────────────────────────────────────
		int					layer = 0;


		// Type 0 checks ground, type 1 checks sides, and any other value uses the Water mask
		// whatever includeObjects says.
		switch( callType ) {
		case 0:	layer = includeObjects ? layerProp : layerDefault;				break;	// 地面チェック
		case 1:	layer = includeObjects ? layerStageObject : layerDefault;		break;	// 側面チェック
		default:
			layer = layerWater;																break;	// フック

		}
		Vector3              vct = point1 - point0;
		// dist caps the cast, so only colliders between point0 and point1 are hit.
		float				dist = vct.magnitude;
		Ray					ray = new Ray(point0,vct);
		// Reset before casting so the getters report nothing from an earlier call.
		cacheNum=0;

		//ヒット開始
		int hl=0;
		hl = Physics.RaycastNonAlloc(ray , allHits , dist, layer , QueryTriggerInteraction.Ignore);

		//ヒットしたすべての当たり判定にたいしてループ
		//地面チェック以外
		if (includeObjects) {
			// Sorts by repeated selection: each pass takes the smallest distance strictly greater
			// than the last one taken. For distances 3, 1, 2 the passes record 1, 2, 3; two hits
			// at the same distance are recorded once, and the spare pass records nothing.
			float lastHit = -1;
			for (int j = 0; j < hl; j++) {
				float low = -1;
				bool find = false;
				for (int i = 0; i < hl; i++) {
					RaycastHit hi = allHits [i];

					float hd = hi.distance;
					if (hd > lastHit && (low == -1 || hd < low)) {
						low = hi.distance;
						closestHit = hi;
						find = true;
					}
				}
				if (find) {
					lastHit = closestHit.distance;
					cachePoint [cacheNum] = closestHit.point;
					cacheNormal [cacheNum] = closestHit.normal;

					// A collider without a HitAttribute component is recorded as attribute 0.
					HitAttribute atr = closestHit.transform.gameObject.GetComponent<HitAttribute> ();
					int attribute = 0;
					if (atr != null) {
						attribute = (int)atr.Attribute;
					}
					cacheType [cacheNum] = attribute;

					cacheNum++;
				}
			}
			return cacheNum;
		} else {
			// low is only compared once keep is set, so its starting 0 never filters out a hit.
			float low = 0;
			int keep = -1;

			int hitAttr = -1;
			//地面チェック
			for (int i = 0; i < hl; i++) {

				// Skips any hit that is not closer than the best one kept so far.
				if (keep != -1 && allHits[i].distance >= low) {
					continue;
				}

				int attribute = 0;
				HitAttribute atr = allHits [i].transform.gameObject.GetComponent<HitAttribute> ();
				if (atr != null) {
					attribute = (int)atr.Attribute;
					// Attributes from SIDERAIL_POST_START upward never count as ground, except
					// JUMP_TRIGGER.
					if (attribute >= (int)PlayerController.HitAttribute.SIDERAIL_POST_START && attribute != (int)PlayerController.HitAttribute.JUMP_TRIGGER) {
						continue;
					}
				}

				low = allHits[i].distance;
				keep = i;
				hitAttr = attribute;
			}


			//なにかに接触していた場合、もっともResultの状態が良い状態で接触しているコリジョンのアトリビュートを返す
			if (keep != -1) {
				cachePoint [cacheNum] = allHits[keep].point;
				cacheNormal [cacheNum] = allHits[keep].normal;
				cacheType [cacheNum] = hitAttr;
				cacheNum++;
			}



			//最終的に格納された、GameItemAttributeを返す
			return hitAttr;
		}

	}

	public static int GetHitCount(){
		int hits=cacheNum;

		return hits;
	}

	/// <summary>
	/// An index at or past cacheNum gives (0, 0, 0).
	/// </summary>
	public static void GetImpactPoint( int hitIndex , ref float x , ref float y , ref float z ) {
		if (hitIndex < cacheNum) {
			Vector3 v = cachePoint[hitIndex];
			x = v.x;
			y = v.y;
			z = v.z;
		}
		else {
			x = 0;
			y = 0;
			z = 0;
		}
	}
	public static void GetImpactNormal( int hitIndex , ref float x , ref float y , ref float z ) {
		if (hitIndex < cacheNum) {
			Vector3 v = cacheNormal[hitIndex];
			x = v.x;
			y = v.y;
			z = v.z;
		}
		else {
			x = 0;
			y = 0;
			z = 0;
		}
	}
	/// <summary>
	/// An index at or past cacheNum leaves the result at 0.
	/// </summary>
	public static void GetHitAttribute( int hitIndex , ref int hitAttribute ) {
		//ここすでに、0
			hitAttribute = 0;
			if (hitIndex < cacheNum) {
				hitAttribute = cacheType [hitIndex];
			}
	}


}
