using UnityEngine;

/// <summary>One place for the game's time scale.</summary>
public static class TMan {
    public static float timeScale {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }
}
