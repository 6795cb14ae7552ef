/*
 * Turns the object each frame about rotationAxis, which is normalised once in Start, at
 * rotationSpeed degrees per second of scaled game time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    private Vector3 rotationAxis;

    [SerializeField]
    private float rotationSpeed;

    private void Start()
    {
        this.rotationAxis = this.rotationAxis.normalized;
    }

    private void Update()
    {
        this.transform.Rotate(this.rotationAxis * this.rotationSpeed * Time.deltaTime);
    }
}
