/*
 * Plays the lever and hit sounds through one shared 3D audio source. The source is moved to the
 * event position first, so the sound comes from there.
 */
using UnityEngine;

public class S_SFX : MonoBehaviour
{
    public AudioSource generalAudioSource3D;

    public AudioClip clip_leverPulled;
    public AudioClip clip_bonkSound;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void PlayerHitsVoidmiteInPosition(Vector3 position)
    {
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_bonkSound);
    }

    public void LeverActionedInPosition(Vector3 position)
    {
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_leverPulled);
    }
}
