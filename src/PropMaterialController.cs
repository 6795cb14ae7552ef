/*
 * During Awake, adds this object's atlas materials to GlobalWork's shared material dictionary,
 * keyed by material name, with the scene name prefixed when the mission's COMBINE_NAME is empty.
 */
using UnityEngine;

public class PropMaterialController : MonoBehaviour {
    [SerializeField]
    public int areaNo = -1;

    [SerializeField]
    public Material[] atlasMaterial;

    private void Awake() {
        // An areaNo of -1 turns registration off.
        if(areaNo == -1) {
            return;
        }
        GlobalWork gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        if(atlasMaterial == null) {
            return;
        }
        foreach(Material mat in atlasMaterial) {
            string matName = mat.name;
            // Materials with Transparent in their name get render queue 3000, Unity's transparent
            // queue.
            if(mat.name.IndexOf("Transparent") != -1) {
                mat.renderQueue = 3000;
            }
            if(gWork.mission.COMBINE_NAME.Equals(string.Empty)) {
                matName = gameObject.scene.name + mat.name;
            }
            // The first material registered under a key is kept; later ones with the same key are
            // dropped.
            if(!gWork.dicPropMaterial.ContainsKey(matName)) {
                gWork.dicPropMaterial.Add(matName, mat);
            }
        }
    }


}
