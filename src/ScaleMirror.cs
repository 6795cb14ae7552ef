/*
 * Every frame, each non-null target takes the reference transform's local scale times
 * scaleModifier. Nothing happens while no reference is assigned.
 */
using UnityEngine;

public class ScaleMirror : MonoBehaviour
{
    [SerializeField] private Transform referenceTransform;

    [SerializeField] private Transform[] targetTransforms;

    /// <summary>
    /// A value of 1 keeps the targets at the same scale.
    /// </summary>
    [SerializeField] private float scaleModifier = 1f;

    // Update is called once per frame
    void Update()
    {
        if (referenceTransform == null)
        {
            return;
        }

        foreach (var target in targetTransforms)
        {
            if (target != null)
            {
                target.localScale = referenceTransform.localScale * scaleModifier;
            }
        }
    }
}
