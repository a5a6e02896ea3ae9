using UnityEngine;

/// <summary>
/// Plays unit quotes and sound effects through this object's AudioSource. It registers itself so
/// units and UI can find it through ObjRegistry.
/// </summary>
public class SoundFXManager : MonoBehaviour
{
    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        ObjRegistry.RegisterObj(this);
    }

    private void OnDestroy()
    {
        ObjRegistry.UnregisterObj(this);
    }

    public void PlayUnitQuoteClip(AudioClip clip)
    {
        PlaySound(clip, 1f);
    }

    /// <summary>
    /// A null clip plays nothing.
    /// </summary>
    public void PlaySound(AudioClip clip, float volume)
    {
        if (clip == null)
        {
            return;
        }
        audioSource.PlayOneShot(clip, volume);
    }
}
