/*
 * Spawns a note every second while enabled, alternating between two OnpuEffector templates. Each
 * clone is parented under _oujiStar at the first template's world position. Unity stops coroutines
 * when the object is disabled, so each enable starts one fresh loop.
 */
using UnityEngine;
using System.Collections;

public class OnpuMaker : MonoBehaviour 
{
    [SerializeField]
    private OnpuEffector _onpuEffector = null;

    [SerializeField]
    private OnpuEffector _onpuEffector2 = null;

    [SerializeField]
    private GameObject _oujiStar = null;

    // Use this for initialization
    void Start () {
	
	}

	void OnEnable () 
    {
        StartCoroutine(MakingOnpu());
	}

	// Update is called once per frame
	void Update () {
	
	}

    private bool _changeOnpu = true;

    IEnumerator MakingOnpu()
    {
        while (true)
        {
            if (!gameObject.activeSelf) 
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            // The first spawn uses _onpuEffector, the second _onpuEffector2, and so on.
            OnpuEffector tmp = _changeOnpu ? _onpuEffector : _onpuEffector2;

            _changeOnpu = !_changeOnpu;

            OnpuEffector onpu = Instantiate(tmp, _oujiStar.transform);
            onpu.transform.position = _onpuEffector.transform.position;
        
            // Sets start and goal scale before activation, so the clone's Start and Update see
            // them.
            onpu.ResetSacale();
            onpu.gameObject.SetActive(true);
        }
    }
}
