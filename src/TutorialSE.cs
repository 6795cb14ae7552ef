/*
 * Plays the serialized clip at the given index on the SoundController SE channel.
 */
using UnityEngine;

public class TutorialSE : MonoBehaviour {

    [SerializeField]
    private AudioClip[] se = null;

    public void PlaySE( int index ) {

        SingletonMonoBehaviour<SoundController>.Instance.Play( SoundController.eChannel.SE, se[index], false, 1f, 0, 1f, 0 );


    }

}
