using UnityEngine;

public class OujiStarObject : MonoBehaviour
{

    /// <summary>
    /// Marks this object with one of the rotator's object kinds.
    /// </summary>
    public OujiStarRotator.OBJECT_TYPE type;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
