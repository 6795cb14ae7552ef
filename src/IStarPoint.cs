/*
 * Base component holding a mission number and a planet flag, plus empty display hooks for
 * subclasses.
 */
using UnityEngine;

public class IStarPoint : MonoBehaviour {

    public DefineEnum.GAMEINFO_MIS missionNo;

    public bool isPlanet;

    virtual public void Selected() { }
    virtual public void NotSelected() { }
    virtual public void Hide() { }
    virtual public void Show() { }
}
