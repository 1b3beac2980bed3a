/*
 * Spawns a single power-up drop as a child of this object whenever the stone breaker power-up
 * level is above 1, checking at start and on every level reset.
 */
using UnityEngine;

public class StoneBreakerController : MonoBehaviour
{
    public GameObject pdropPrefab;
    GameObject powerDropped;
    void Start()
    {
        OnReset();
        ReferenceHub.instance.resetManager.onGameSceneReset += OnReset;
    }
    void OnReset()
    {
        // Unity treats a destroyed object as null, so a collected drop is respawned on reset while
        // a live one is kept.
        if (PDATA.GetPowerUpLevel(PowerUpType.STONEBREAKER) > 1 && powerDropped == null)
        {
            powerDropped = Instantiate(pdropPrefab, transform);
            var powerDrop = powerDropped.GetComponent<PowerDrop>();
            powerDrop.transform.localPosition = Vector3.zero;
            powerDrop.transform.localRotation = Quaternion.identity;
            powerDrop.SpecificInit(ReferenceHub.instance.powerUpAssets.GetProfileFor(PowerUpType.STONEBREAKER));
        }
    }
}
