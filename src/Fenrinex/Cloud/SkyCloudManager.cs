/*
 * Keeps each sky lane filled with up to maxCloudInOneLane pooled clouds. Awake publishes the
 * static instance and gives every lane an empty slot array. Each Update, for every lane with a
 * free slot, it takes the next prefab in rotation from the pool, starts it at a random allowed
 * spawn point and records it in that slot. CloudBehaviour clears the slot when its cloud finishes,
 * so a lane refills on a later frame. IsCameraFar lets clouds end early once they drift too far
 * vertically from the camera holder.
 */
using System.Collections.Generic;
using UnityEngine;
using FishSpace;

namespace Fenrinex.Cloud{
public class SkyCloudManager : MonoBehaviour
{
    /// <summary>
    /// Holds one wrapper per pooled GameObject seen so far; when the pool hands back the same
    /// object, its wrapper is reused and GetComponent is not repeated.
    /// </summary>
    List<CloudRelatedObjRef> cloudStore;

    [SerializeField]
    AllLaneDescription laneDescription;

    [SerializeField]
    GameObject[] allCloudPrefabs;
    int cloudPrefID;

    [SerializeField]
    int maxCloudInOneLane = 2;

    [SerializeField]
    Transform cloudSpawnAreaYPos1,cloudSpawnAreaYPos2;

    public static int MaxCloudNumInOneLane {
        get{return instance.maxCloudInOneLane;}
    }

    static SkyCloudManager instance;

   

    private void Awake() {
        instance = this;
        cloudPrefID = 0;
        cloudStore = new List<CloudRelatedObjRef>();
        for (int i = 0; i < laneDescription.allLanes.Length; i++)
        {
            // The slot count per lane is fixed here, so changing maxCloudInOneLane afterwards does
            // not resize the arrays.
            laneDescription.allLanes[i].registeredCloud = new CloudRelatedObjRef[maxCloudInOneLane];
            for (int j = 0; j < laneDescription.allLanes[i].registeredCloud.Length; j++)
            {
                laneDescription.allLanes[i].registeredCloud[j] = null;
            }
        }
    }

    Transform cameraHolder{
        get{
            return ReferenceHub.instance.CamHolderReference;
        }
    }

    public static bool IsCameraFar(Vector3 currentCloudPos){
        Transform cHolder = ReferenceHub.instance.CamHolderReference;
        float dist = Mathf.Abs(currentCloudPos.y-cHolder.position.y);
        // The threshold is the vertical gap between the two spawn-area markers. Example: markers
        // at y 2 and 10 give 8, so a cloud 9 units above or below the camera holder counts as far.
        if(dist>Mathf.Abs(instance.cloudSpawnAreaYPos1.position.y-instance.cloudSpawnAreaYPos2.position.y)){
            return true;
        }
        return false;
    }

    void Update(){
        for (int i = 0; i < laneDescription.allLanes.Length; i++)
        {
            int nullIdx = 0;
            // At most one cloud spawns per lane per frame, so an empty lane with two slots fills
            // over two frames.
            bool willCreate = AnyPlaceOnLane(laneDescription.allLanes[i],ref nullIdx);
            if(willCreate){
                GameObject _gameObject = FishSpace.Pool.Instantiate(allCloudPrefabs[cloudPrefID]);
                // Prefabs are taken in rotation across all lanes; with three prefabs, the fourth
                // spawn uses prefab 0 again.
                cloudPrefID++;
                if(cloudPrefID>allCloudPrefabs.Length-1){
                    cloudPrefID = 0;
                }
                CloudRelatedObjRef cRefObj = cloudStore.Find(obj=>obj._gameObject==_gameObject);
                if(cRefObj==null){
                    cRefObj = new CloudRelatedObjRef();
                    cRefObj._gameObject = _gameObject;
                    cRefObj._transform = _gameObject.transform;
                    cRefObj.cloudScr = _gameObject.GetComponent<CloudBehaviour>();
                    cloudStore.Add(cRefObj);
                }
                LaneDescriptor lane = laneDescription.allLanes[i];
                cRefObj.cloudScr.lane = lane;
                Transform[] allPos = lane.spawnAllowablePositions;
                int idx = Random.Range(0,allPos.Length);
                Transform fromT = allPos[idx];
                if(cRefObj==null){
                    Debug.Log("reference obj is null");
                }
                if(cRefObj.cloudScr==null){
                    Debug.Log("cloud script is null on ref object");
                }
                if(fromT==null){
                    Debug.Log("randomized position selection is null!");
                }
                // The lane and slot index must be set before the cloud finishes, because finishing
                // clears registeredCloud[indexOnLane].
                cRefObj.cloudScr.StartCloud(fromT.position);
                cRefObj.cloudScr.indexOnLane = nullIdx;
                lane.registeredCloud[nullIdx] = cRefObj;
            }
        }
    }

    /// <summary>
    /// Reports the first empty slot through nullIdx; when the lane is full it returns false and
    /// leaves nullIdx unchanged.
    /// </summary>
    bool AnyPlaceOnLane(LaneDescriptor lane,ref int nullIdx){
        bool res = false;
        for (int i = 0; i < lane.registeredCloud.Length; i++)
        {
            if(lane.registeredCloud[i]==null){
                nullIdx = i;
                res = true;
                break;
            }
        }
        return res;
    }
}

}
