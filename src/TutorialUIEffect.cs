/*
 * Destroys the attached game object, with its children, when End runs.
 */
using UnityEngine;

public class TutorialUIEffect : MonoBehaviour {

	public void End(){
		Destroy(gameObject);
	}
}
