/*
 * Base component with empty virtual hooks that subclasses override to react to selection-state
 * changes.
 */
using UnityEngine;

public class IPoint : MonoBehaviour {

    virtual public void CanNotSelect()
    {
    }

    virtual public void Select()
    {
    }

    virtual public void Selecting()
    {
    }

    virtual public void NotSelect()
    {
    }
}
