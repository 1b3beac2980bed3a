using UnityEngine;

/// <summary>The player's features; holds the camera's animator for them.</summary>
public class PlayerFeatureManager : MonoBehaviour {
    public Animator camAnim;
}
