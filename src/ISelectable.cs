/*
 * Holds four neighbours set in the inspector, so directional input can move the selection between
 * components; each getter returns its field unchanged.
 */
using UnityEngine;

public class ISelectable : MonoBehaviour {

    /// <summary>
    /// A neighbour left unassigned stays null, so callers must check before moving to it.
    /// </summary>
    [SerializeField]ISelectable _up;
    [SerializeField] ISelectable _down;
    [SerializeField] ISelectable _left;
    [SerializeField] ISelectable _right;

    public ISelectable getUp()
    {
        ISelectable ret = _up;
        return ret;
    }
    public ISelectable getDown()
    {
        ISelectable ret = _down;
        return ret;
    }
    public ISelectable getLeft()
    {
        ISelectable ret = _left;
        return ret;
    }
    public ISelectable getRight()
    {
        ISelectable ret = _right;
        return ret;
    }
}
