/*
 * Lists the power-up profiles, each pairing a PowerUpType with its 3D model; GetProfileFor returns
 * the first entry of the given type, or null when the list has none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The power-ups of the game and their models.</summary>
public class PowerUpProfiles : ScriptableObject {
    public List<PowerProfile> powerUpList = new List<PowerProfile>();

    public PowerProfile GetProfileFor(PowerUpType type) {
        foreach (var p in powerUpList) if (p.type == type) return p;
        return null;
    }
}

[System.Serializable]
public class PowerProfile {
    public PowerUpType type;
    public GameObject model3d;
}
