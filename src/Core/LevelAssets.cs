using UnityEngine;

/// <summary>Shared assets of the levels.</summary>
public class LevelAssets : ScriptableObject {
    public ParticleBurst blockBreakDefaultParticle;
}
