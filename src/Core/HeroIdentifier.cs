using UnityEngine;

/// <summary>Marks a hero model with its hero.</summary>
public class HeroIdentifier : MonoBehaviour {
    public MadHeroID heroID;

    public MadHeroProfile heroProfile {
        get { return PlayerManager.instance.madHeroManager.GetProfile(heroID); }
    }
}
