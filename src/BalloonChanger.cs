/*
 * Shows the normal-size object at start, or the big-size object instead when GlobalWork's
 * siGame.u8GetAllItem equals 1; the choice is made once in Start.
 */
using UnityEngine;
public class BalloonChanger : MonoBehaviour
{
    [SerializeField]
    private GameObject _go_normalSize;

    [SerializeField]
    private GameObject _go_bigSize;

    private GlobalWork _gWork;
    void Start()
    {
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        _go_normalSize.SetActive(true);
        _go_bigSize.SetActive(false);

        if(_gWork.siGame.u8GetAllItem == 1)
        {
            _go_normalSize.SetActive(false);
            _go_bigSize.SetActive(true);
        }
    }
    void Update()
    {

    }
}
