/*
 * Holds mission rows loaded as a serialized list and finds them by MISSION_ID. Most columns are
 * raw strings parsed only when read, while the multi-slot settings are arrays whose lengths the
 * Param constructor sets. OnEnable fills the ID index that both lookup methods depend on, so only
 * rows present when the asset is enabled can be found.
 */
using UnityEngine;
using System.Collections.Generic;

public class Entity_mission : ScriptableObject
{
	/// <summary>
	/// One mission row; numeric-looking columns such as STAGE_ID stay strings, so each reader does
	/// its own parsing, as GetStageId does.
	/// </summary>
	[System.Serializable]
	public class Param {
        // 以下、項目の定義
        public string	MISSION_ID						;
    	public string	STAGE_ID						;
    	public string	AREA_ID							;
    	public string	AREA_NUM						;
    	public string	START_STAGE						;
    	public string	START_DIAMETER					;
    	public string	CLEAR_DIAMETER					;
    	public string	MAX_DIAMETER					;
    	public string	GAME_TIME						;
        public string   CLEAR_TYPE                      ;
    	public string   ITEM                            ;
    	public string   CLEAR_CHECK                     ;

    	public string   START_MESSAGE                   ;
    	public string   FINISH_MESSAGE                  ;

    	public string   UNDER_MESSAGE1                  ;
    	public string   UNDER_MESSAGE2                  ;
    	public string   UNDER_MESSAGE3                  ;
    	public string   UNDER_MESSAGE4                  ;
    	public string   UNDER_MESSAGE5                  ;
    	public string   MONO_SOLO                       ;
    	public string   MONO_GROUP                      ;
    	public string   AREA_CHANGE1                    ;
    	public string   AREA_CHANGE2                    ;
    	public string   AREA_CHANGE3                    ;
    	public string   AREA_CHANGE4                    ;
    	public string   NEXT_AREA1                      ;
    	public string   NEXT_AREA2                      ;
    	public string   NEXT_AREA3                      ;
    	public string   NEXT_AREA4                      ;
    	public string   ARRIVE                          ;

    	public string   ARRIVE_NEW                      ;
    	public string   METEOR                          ;

    	/// <summary>
    	/// Array columns are read by slot index, so code using them must stay within the lengths
    	/// the constructor gives, for example indexes 0 to 3 for RATING_DIAMETER.
    	/// </summary>
    	public float[]  RATING_DIAMETER                 ;

    	public float[]  AREA_CHANGE                     ;

    	public string[] PROP_SCENE_NAME                 ;
    	public string   SEL_KADAI                       ;
        public string   SEL_KADAI_PRE                   ;
        public string[] RESULT                          ;

        public string[] PROP_CATCH_A                    ;
        public string[] PROP_CATCH_B                    ;

    	public float[]	FOCUS_DISTANCE			        ;
    	public float[]	APERTURE 			            ;
    	public float[]	FOCAL_LENGTH 			        ;
    	public float[]	CAMERA_FOV				        ;
    	public float[]	CAMERA_FAR                      ;
    	public float[]	CAMERA_NEAR                     ;

    	public bool[]	AMBIENT_OCCLUSION   	        ;
    	public float[]	AMBIENT_INTENSITY   	        ;
    	public float[]	AMBIENT_RADIUS  		        ;

        public string   COMBINE_NAME                    ;
        public float[]  WARP_POS                        ;

        /// <summary>
        /// Allocates 4 slots for RATING_DIAMETER, 8 for AREA_CHANGE, 11 for RESULT, 10 for each
        /// PROP_CATCH array and 5 for the scene, camera, ambient and warp arrays; COMBINE_NAME
        /// starts as an empty string rather than null.
        /// </summary>
        public Param(){
            RATING_DIAMETER      = new float[4];
            AREA_CHANGE          = new float[8];
            PROP_SCENE_NAME      = new string[5];
            RESULT               = new string[11];
            PROP_CATCH_A         = new string[10];
            PROP_CATCH_B         = new string[10];
            FOCUS_DISTANCE       = new float[5];
            APERTURE             = new float[5];
            FOCAL_LENGTH         = new float[5];
            CAMERA_FOV           = new float[5];
            CAMERA_FAR           = new float[5];
            CAMERA_NEAR          = new float[5];
            AMBIENT_OCCLUSION    = new bool[5];
            AMBIENT_INTENSITY    = new float[5];
            AMBIENT_RADIUS       = new float[5];
            COMBINE_NAME         = string.Empty;
            WARP_POS             = new float[5];
        }
    }

    public List<Param> list = new List<Param>();

    private Dictionary<string, Param> indexlist = new Dictionary<string, Param>(); 

    private void OnEnable()
    {
        foreach (Param p in list)
        {
            // Add throws on a repeated MISSION_ID, so every mission ID in list must be unique.
            indexlist.Add(p.MISSION_ID, p);
        }
    }

    /// <summary>
    /// The indexer throws for an unknown id, and int.Parse throws FormatException when STAGE_ID is
    /// empty or not a whole number.
    /// </summary>
    public int GetStageId(string id){
        Param param = indexlist[id];

        int ret = int.Parse(param.STAGE_ID);
        return ret;
    }

    /// <summary>
    /// The int is turned back into a string key, so IDs must be stored without padding: 7 finds the
    /// row whose MISSION_ID is "7" but not one stored as "07".
    /// </summary>
    public Param GetMissionParam(int id){
        Param param = indexlist[string.Format("{0}", id)];

        return param;
    }
}
