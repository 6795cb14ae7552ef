/*
 * When a collider enters this trigger, the object is parented to the katamari, its collider is
 * disabled, and _event fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class CoroCoroHitter : MonoBehaviour
{

    [SerializeField] private Transform _tran_katamari;
    [SerializeField] private UnityEvent _event = new UnityEvent( );

    void Start() {

    }

    void Update() {

    }

    private void OnTriggerEnter(Collider other)
    {
        other.gameObject.transform.SetParent(_tran_katamari);
        //onなると、ギャレージマンと同じ距離でコロコロが動かなくなる
        other.enabled = false;
        _event.Invoke();
    }
}
