using UnityEngine;
using UnityEngine.UI;

public class FrameMono : MonoBehaviour
{

    public UnityEngine.UI.Image _image_rare;

    public UnityEngine.UI.Image _image_go;

    public GameObject go_model;
    public string nameMono;
    public string size ;
    public string comment;
    public string categoryOrLocation;
    public string spot;

    public UnityEngine.UI.Text _text_rare;

    public UnityEngine.UI.RawImage _rImage;


    public bool isRotate;

    [HideInInspector] public string monoID;
    private float _yRotation = 0f;

    private const float speedModelRot = 100f;
    public bool isSecret;
    public bool isSecretText;
    public bool isSecretModel;

    // Update is called once per frame
    void Update()
    {
        if (go_model != null)
        {
            // Spins about the model's local Y axis at 100 degrees per second, independent of frame
            // rate; one turn takes about 3.6 s.
            go_model.transform.rotation *= Quaternion.Euler(0, speedModelRot * Time.deltaTime, 0);
        }

    }
}
