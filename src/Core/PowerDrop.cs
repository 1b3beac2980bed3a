using UnityEngine;

/// <summary>A power-up pickup lying in the level, showing its power-up's model.</summary>
public class PowerDrop : MonoBehaviour {
    public PowerProfile profile { get; private set; }
    GameObject model;

    public void SpecificInit(PowerProfile profile) {
        this.profile = profile;
        if (model != null) { Destroy(model); }
        model = Instantiate(profile.model3d, transform);
        model.SetActive(true);
    }
}
