using UnityEngine;

/// <summary>A particle effect that bursts where it is asked to.</summary>
public class ParticleBurst : MonoBehaviour {
    public ParticleSystem particles;

    public void Play(Vector3 position, Quaternion rotation, int count) {
        transform.position = position;
        transform.rotation = rotation;
        particles.Emit(count);
    }
}
