/*
 * Spins the object about its local Z axis by speed degrees per unscaled second, ignoring
 * Time.timeScale.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed = 10.0F;

    void Update()
    {
        transform.Rotate(Vector3.forward, speed * Time.unscaledDeltaTime);
    }
}
