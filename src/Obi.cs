/*
 * Keeps one Obi across scene loads, found lazily with FindObjectOfType; later copies destroy
 * themselves in Awake.
 */
using UnityEngine;

public class Obi : MonoBehaviour
{
    private static Obi _instance;

    private static Obi instance => _instance ?? (_instance = FindObjectOfType<Obi>());

    private void Awake()
    {
        if (this != instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (this == instance)
        {
            _instance = null;
        }
    }

    private void Start()
    {
        var c = GetComponentInChildren<Canvas>();
        // planeDistance only has an effect when the canvas renders through a camera.
        c.planeDistance = 110;

        var camera = GetComponentInChildren<Camera>();
        if (camera != null)
        {
            // A higher depth renders later, so this camera draws over cameras with lower depth.
            camera.depth = 100;
        }
    }
}
