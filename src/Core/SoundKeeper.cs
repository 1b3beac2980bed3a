/*
 * The last SoundKeeper to wake is kept in a static field so PlayHitSound can be called from
 * anywhere; the hit type indexes hitClips, and the audio source is moved to the hit position
 * before playing.
 */
using UnityEngine;

/// <summary>Plays the game's hit sounds, one clip per hit type.</summary>
public class SoundKeeper : MonoBehaviour {
    static SoundKeeper instance;

    [SerializeField] AudioSource source;
    [SerializeField] AudioClip[] hitClips;

    void Awake() { instance = this; }

    public static void PlayHitSound(HitAudioType type, Vector3 position) {
        // Nothing plays when no SoundKeeper exists or the hit type has no clip at its index.
        if (instance == null || (int)type >= instance.hitClips.Length) { return; }
        instance.source.transform.position = position;
        instance.source.PlayOneShot(instance.hitClips[(int)type]);
    }
}
