/*
 * Trigger that opens the hero shop and reports the access when a Player-tagged root enters; it
 * stays hidden while the tutorial runs.
 */
using UnityEngine;


public class HeroChangePortal : MonoBehaviour, IDestructible 
{
    void OnTriggerEnter(Collider other)
    {
        if(other.transform.root.tag == "Player")
        {
            UIHub.LoadScreen(ScreenType.HERO_SHOP, -1);
            CyneDorAnalyticsHandler.Report_HeroShopAccess(CyneDorAnalyticsHandler.Labels_HeroShopSource.portal_door);
        }
    }

    void Awake()
    {
        // Called directly so visibility is set before the first reset event arrives.
        OnReset();
        //Event registration for reset levels.
        ReferenceHub.instance.resetManager.onGameSceneReset += OnReset;
    }
    void OnReset()
    {
        //disable charithanger when in tutorial
        gameObject.SetActive(!TutorialScript.isTutorialRunning);
    }

    void IDestructible.SelfDestruct()
    {
        gameObject.SetActive(false);
    }
}
