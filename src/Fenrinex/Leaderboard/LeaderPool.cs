/*
 * Recycles leaderboard row objects. A row counts as shown while its transform is a child of
 * content, and as spare while it sits hidden under the recycle bin. GetFreeEntry hands out a spare
 * row or clones the prefab. ResetCurrentEntries sends every shown row back to the bin, and
 * GetCurrentEntries lists the shown rows. The pool keeps every row it creates and has no removal
 * path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fenrinex.Leaderboard
{

/// <summary>
/// One pooled row. The transform, GameObject and ScoreRecord all belong to the same clone, and
/// isItFree marks the row as available to GetFreeEntry.
/// </summary>
public class LeaderEntryPool
{
    public Transform itemTr;
    public GameObject itemGobj;
    public ScoreRecord itemRec;
    public bool isItFree;
}
public class LeaderPool
{
    List<LeaderEntryPool> pool;
    Transform content;
    Transform recycleBin;
    Transform entryPrefab;



    public LeaderPool(Transform content, Transform recycleBin, Transform entryPrefab)
    {
        this.content = content;
        this.recycleBin = recycleBin;
        this.entryPrefab = entryPrefab;
        pool = new List<LeaderEntryPool>();
    }
    public void ResetCurrentEntries()
    {
        // Only rows under content are affected; rows already in the bin keep their state.
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].itemTr.parent == content)
            {
                pool[i].isItFree = true;
                pool[i].itemGobj.SetActive(false);
                pool[i].itemTr.SetParent(recycleBin, false);
                pool[i].itemRec.ResetWithDescriptor();
            }
        }
    }
    public List<LeaderEntryPool> GetCurrentEntries()
    {
        List<LeaderEntryPool> currentListEntries = new List<LeaderEntryPool>();
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].itemTr.parent == content)
            {
                currentListEntries.Add(pool[i]);
            }
        }
        // In the order shown, which differs from the pool's once rows have been reused.
        currentListEntries.Sort((a, b) => a.itemTr.GetSiblingIndex().CompareTo(b.itemTr.GetSiblingIndex()));
        return currentListEntries;
    }
    public LeaderEntryPool GetFreeEntry()
    {
        LeaderEntryPool entry = null;
        // The whole pool is scanned without stopping early, so the last free row in pool order is
        // the one returned.
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].isItFree)
            {
                entry = pool[i];
            }
        }
        if (entry == null)
        {
            //need to create.
            entry = new LeaderEntryPool();
            // The clone's ScoreRecord is taken from its root object.
            var buttonTr = LeaderboardControl.CloneTransform(entryPrefab);
            entry.itemTr = buttonTr;
            entry.itemGobj = buttonTr.gameObject;
            entry.itemRec = buttonTr.GetComponent<ScoreRecord>();
            Debug.Log("need to create.");
        }


        // The row is returned still marked free, hidden and parked in the bin. The caller must
        // clear isItFree before calling again, or the same row will be handed out twice.
        entry.isItFree = true;

        if (entry.itemGobj.activeInHierarchy)
        {
            entry.itemGobj.SetActive(false);
        }
        if (entry.itemTr.parent != recycleBin)
        {
            entry.itemTr.SetParent(recycleBin, false);
        }


        // Only a newly created row is missing from the list.
        if (!pool.Contains(entry))
        {
            pool.Add(entry);
        }
        return entry;
    }
}
}
