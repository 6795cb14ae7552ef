/*
 * Holds public per-object data that Unity serializes for the Inspector; its Start and Update are
 * empty.
 */
using UnityEngine;

public class EarchObject : MonoBehaviour
{
    public string textID;
    //選択できるかどうか
    public DefineEnum.GAMEINFO_MIS missionNo;
    public bool canEternal = false;  //最後まで
    public GameObject go_notClear;
    void Start()
    {
    }

    void Update()
    {
    }
}
