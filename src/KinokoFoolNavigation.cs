/*
 * Picks positions and short random routes among the child transforms of a parent. SetupList caches
 * the children once. GetNaveRoot starts a route at a given transform and extends it several times
 * with GetNearPos, which appends one of the closest unvisited children, measured on the X/Z plane.
 */
using System.Collections.Generic;
using UnityEngine;

public class KinokoFoolNavigation : MonoBehaviour {
    [SerializeField]
    private Transform _tran_parent = null;

    /// <summary>
    /// Child transforms of _tran_parent, filled by SetupList. GetRandomPos needs it filled first.
    /// </summary>
    private List<Transform> _list;

    // Use this for initialization
    void Start () {
        SetupList();
    }

    /// <summary>
    /// Does nothing after the first call, so children added to the parent later are not picked up.
    /// </summary>
    public void SetupList()
    {
        if (_list == null)
        {
            _list = new List<Transform>();

            foreach (Transform item in _tran_parent)
            {
                _list.Add(item);
            }
        }
    }

    // Update is called once per frame
    void Update () {

	}

    public Vector3 GetRandomPos()
    {
        int randNum = UnityEngine.Random.Range(0, _list.Count);
        Vector3 pos = _list[randNum].localPosition;
        return pos;
    }

    public List<Transform> GetNaveRoot(Transform startPos)
    {
        if(_list == null)
        {
            Start();
        }

        List<Transform> list_root = new List<Transform>();
        list_root.Add(startPos);

        // Integer Range excludes the maximum, so 2 to 4 extension steps are tried.
        int count = UnityEngine.Random.Range(2, 5);
        for (int i = 0; i < count; i++)
        {
            GetNearPos(list_root);
        }

        return list_root;
    }

    private float GetDistance(Vector2 posA, Vector2 posB)
    {
        float a = Mathf.Pow(posA.x - posB.x, 2f);
        float b = Mathf.Pow(posA.y - posB.y, 2f);

        float dis = Mathf.Sqrt(a + b);

        return dis;
    }

    /// <summary>
    /// Appends at most one point. When every child already shares X and Z with a route point,
    /// nothing is added, and the route ends up shorter than the step count.
    /// </summary>
    private void GetNearPos(List<Transform> list_root)
    {
        Dictionary<float, Transform> dic = new Dictionary<float, Transform>();
        Vector3 startPos = list_root[list_root.Count - 1].localPosition;

        List<Transform> list_checked = new List<Transform>();

        foreach (var item in _list)
        {
            Vector3 itemPos = item.localPosition;
            bool isMatch = false;
            foreach (var item_root in list_root)
            {
                Vector3 pos = item_root.localPosition;
                // A point counts as visited when its X and Z match exactly. Y is ignored, and the
                // start transform's position is excluded even if it is not a child.
                if (pos.x == itemPos.x && pos.z == itemPos.z)
                {
                    isMatch = true;
                    break;
                }
            }

            if (!isMatch)
            {
                list_checked.Add(item);
            }
        }

        if (list_checked.Count > 0)
        {
            Vector2 startPosVec2 = new Vector2(startPos.x, startPos.z);
            // Sorted nearest first, so the picks below choose among the closest one, two or three
            // points. For example, with five candidates, one of the nearest three is taken.
            list_checked.Sort((a, b) =>
            {
                if (GetDistance(startPosVec2, new Vector2(a.localPosition.x, a.localPosition.z)) <
                    GetDistance(startPosVec2, new Vector2(b.localPosition.x, b.localPosition.z))) return -1;
                else if (GetDistance(startPosVec2, new Vector2(a.localPosition.x, a.localPosition.z)) >
                    GetDistance(startPosVec2, new Vector2(b.localPosition.x, b.localPosition.z))) return 1;
                else return 0;
            });

            if (list_checked.Count == 1)
            {
                list_root.Add(list_checked[0]);
            }
            if (list_checked.Count == 2)
            {
                int indexNonMatch = UnityEngine.Random.Range(0, 2);
                list_root.Add(list_checked[indexNonMatch]);
            }
            if (list_checked.Count >= 3)
            {
                int randNum = UnityEngine.Random.Range(0, 3);
                list_root.Add(list_checked[randNum]);
            }
        }
    }
}
