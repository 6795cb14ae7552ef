using UnityEngine;

/// <summary>
/// Marks a figure that can be picked; indexOuji is the value stored as the player's selection, so 0
/// must not be used, since 0 means "nothing selected".
/// </summary>
public class KinokoItokoSelectable : MonoBehaviour {
    public bool isBack;
    public int indexOuji = 0;
    public Animator animator;
    public KinokoMover kinokoMover;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
