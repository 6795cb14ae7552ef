/*
 * Flips the main texture on _go between _tex1 and _tex2 once a second while the component is
 * enabled, and puts _tex1 back when it is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class OujiStarTexAnimator : MonoBehaviour
{
    [SerializeField]
    private GameObject _go;
    [SerializeField]
    private GameObject _go2;
    [SerializeField]
    private Texture _tex1;
    [SerializeField]
    private Texture _tex2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        StartCoroutine(ChangeTex());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        _go.GetComponent<MeshRenderer>().material.mainTexture = _tex1;
    }

    /// <summary>
    /// Loops until StopAllCoroutines in OnDisable; renderer.material gives this renderer its own
    /// material instance, so objects sharing the original are not changed.
    /// </summary>
    IEnumerator ChangeTex()
    {
        while (true)
        {
            _go.GetComponent<MeshRenderer>().material.mainTexture = _tex1;
            yield return new WaitForSeconds(1);
            _go.GetComponent<MeshRenderer>().material.mainTexture = _tex2;
            yield return new WaitForSeconds(1);
        }
    }
}
