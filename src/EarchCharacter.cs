/*
 * Forwards this object's trigger enter and exit events to the assigned rotator, passing the
 * entering or leaving collider's EarchObject.
 */
using UnityEngine;

public class EarchCharacter : MonoBehaviour
{
    [SerializeField]
    EarchRotator _earchRotator;

    void Start()
    {
    }
    void Update()
    {
    }

    void OnTriggerStay(Collider other)
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // GetComponent yields null when the other collider has no EarchObject, and that null is
        // still passed on.
        EarchObject earchObject = other.gameObject.GetComponent<EarchObject>();
        _earchRotator.TriggerEnter(earchObject);
    }

    void OnTriggerExit(Collider other)
    {
        EarchObject earchObject = other.gameObject.GetComponent<EarchObject>();

        _earchRotator.TriggerExit(earchObject);
    }
}
