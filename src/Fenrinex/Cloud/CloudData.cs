/*
 * Moves a pooled cloud across the sky and tints its sprites toward the colour of the current
 * DayNightCycle mode. StartCloud fixes a start and an end point and primes every animation
 * descriptor with that same path. Each frame Update blends the colours, then runs the first
 * descriptor still marked WillRun, moving the cloud from wherever it is. When no descriptor is
 * left, the cloud frees its lane slot and returns itself to the pool. The remaining serializable
 * classes hold inspector data for lanes, ranges, colours and per-stage motion.
 */
using UnityEngine;

namespace Fenrinex.Cloud{
public class CloudBehaviour : MonoBehaviour
{
    [SerializeField]
    private CloudAnimDescriptor[] allAnimations;

    [SerializeField]
    private float travelDistanceInX = 40f;
    Transform _transform;
    GameObject _gameobject;

    Vector3 to;

    Vector3 from;
    public CloudColor[] allClouds;

    [SerializeField]
    float lerpSpeedColor = 4f;

    /// <summary>
    /// Lane and slot are assigned by SkyCloudManager right after StartCloud; Update clears that
    /// slot when the cloud finishes.
    /// </summary>
    public LaneDescriptor lane{
        get;
        set;
    }
    public int indexOnLane{
        get;
        set;
    }

    /// <summary>
    /// Set once no descriptor is left to run, which stops all Update work until StartCloud resets
    /// it.
    /// </summary>
    bool objectLifeCycleCompleted;

    CloudAnimation selectedAnimData;
    CloudAnimDescriptor animDesc;

    /// <summary>
    /// Takes the cycle's current mode each time the cloud is enabled, then follows the mode
    /// change events.
    /// </summary>
    DayNightCycle.DayNightMode setMode;

    private void Awake() {
        setMode = DayNightCycle.DayNightMode.Day;
    }

    private void OnEnable() {
        setMode = DayNightCycle.instance.mode;
        DayNightCycle.instance.OnChangeDayNightMode += OnChangeDayNightMode;
    }

    private void OnDisable() {
        DayNightCycle.instance.OnChangeDayNightMode -= OnChangeDayNightMode;
    }

    private void OnChangeDayNightMode(DayNightCycle.DayNightMode mode) {
        setMode = mode;
    }

    public void StartCloud(Vector3 from){
        if(_transform == null || _gameobject==null){
            _transform = transform;
            _gameobject = gameObject;
        }
        this.from = from;
        to = from;
        
        // The end x is the absolute value travelDistanceInX, not an offset from the start, while y
        // moves by a random -0.5 to 1.4. Example: start (-20, 3, 0) with the default 40 gives an
        // end of (40, 3+r, 0).
        to.x =  travelDistanceInX;
        to.y = from.y+Random.Range(-0.5f,1.4f);
        for (int i = 0; i < allAnimations.Length; i++)
        {
            // Every descriptor receives the same path and its own slice fraction; SetData also
            // rolls each descriptor's random speed.
            allAnimations[i].SetData(_transform,from,to,allAnimations[i].sliceMax);
        }
        _transform.position = from;
        objectLifeCycleCompleted = false;
    }

    void Update(){
        if(objectLifeCycleCompleted){
            return;
        }

        

        // Lerp by lerpSpeedColor*deltaTime eases toward the target colour; at 4 and 60 fps each
        // frame covers about 6.7% of the remaining difference. Any mode other than Day or Night
        // uses lateNightColor.
        if(setMode == DayNightCycle.DayNightMode.Day){
            for (int i = 0; i < allClouds.Length; i++)
            {
                allClouds[i].spRnd.color = Color.Lerp(allClouds[i].spRnd.color,allClouds[i].dayColor,lerpSpeedColor*Time.deltaTime);
            }
        }
        else if(setMode==DayNightCycle.DayNightMode.Night){
            for (int i = 0; i < allClouds.Length; i++)
            {
                allClouds[i].spRnd.color = Color.Lerp(allClouds[i].spRnd.color,allClouds[i].nightColor,lerpSpeedColor*Time.deltaTime);
            }
        }else{
            for (int i = 0; i < allClouds.Length; i++)
            {
                allClouds[i].spRnd.color = Color.Lerp(allClouds[i].spRnd.color,allClouds[i].lateNightColor,lerpSpeedColor*Time.deltaTime);
            }
        }
        selectedAnimData = null;
        animDesc = null;
        // The first descriptor still running wins, so the array order sets the order of the
        // stages.
        for (int i = 0; i < allAnimations.Length; i++)
        {
            if(allAnimations[i].WillRun){
                animDesc = allAnimations[i];
                selectedAnimData = allAnimations[i].animationData;
                break;    
            }
        }

        if(animDesc!=null){
            animDesc.RunAnimation();
        }
        else{
            objectLifeCycleCompleted = true;

            // Freeing the slot lets SkyCloudManager's AnyPlaceOnLane find it and spawn a
            // replacement on its next Update.
            if(lane.registeredCloud[indexOnLane]!=null){
                lane.registeredCloud[indexOnLane] = null;
            }
            FishSpace.Pool.Destroy(_gameobject);
        }
    }
}

/// <summary>
/// Per-stage motion settings: a start speed range and, when hasGravity is set, a gravity range
/// whose rolled value changes the speed within speedRange.
/// </summary>
public class CloudAnimation : ScriptableObject{
    public bool hasGravity;
    public CYNEDORRangeValue gravityRangeIfApplicable;
    public CYNEDORRangeValue speedRange;
    public CYNEDORRangeValue startSpeedRange;
}

[System.Serializable]
public class CloudRelatedObjRef{
    public CloudBehaviour cloudScr;
    [HideInInspector]
    public Transform _transform;
    [HideInInspector]
    public GameObject _gameObject;
}

[System.Serializable]
public class LaneDescriptor{
    public string laneName;
    public Transform[] spawnAllowablePositions;
    [HideInInspector]
    public CloudRelatedObjRef[] registeredCloud;
}

[System.Serializable]
public class AllLaneDescription{
    public LaneDescriptor[] allLanes;
}


[System.Serializable]
public class CYNEDORRangeValue{
    public float minValue;
    public float maxValue;
}

[System.Serializable]
public class CloudColor{
    public SpriteRenderer spRnd;
    public Color dayColor;
    public Color nightColor;
    public Color lateNightColor;
}

[System.Serializable]
public class CloudAnimDescriptor{
    /// <summary>
    /// Set true by SetData and false once the cloud reaches its target, reaches or passes its
    /// slice point, or the vertical limit.
    /// </summary>
    public bool WillRun{get;private set;}
    [Range(0f,1f)]public float sliceMax;
    public CloudAnimation animationData;
    float speed;

    float gravity;
    Vector3 from;
    Vector3 to;
    Transform targetTransform;
    Vector3 sliceTarget;

    /// <summary>
    /// Gravity is rolled only when hasGravity is set; otherwise it keeps its earlier value, which
    /// RunAnimation ignores.
    /// </summary>
    public void SetData(Transform t,Vector3 from,Vector3 to,float sliceAmount){
        if(animationData.hasGravity){
            gravity = Random.Range(animationData.gravityRangeIfApplicable.minValue,animationData.gravityRangeIfApplicable.maxValue);
        }
        targetTransform = t;
        this.from = from;
        this.to = to;
        // Start speed in world units per second, as consumed by MoveTowards below.
        speed = Random.Range(animationData.startSpeedRange.minValue,animationData.startSpeedRange.maxValue);
        WillRun = true;
        float distAmount = Mathf.Abs(from.x-to.x);
        sliceTarget = from;
        // The slice point lies a fraction of the horizontal distance away, e.g. from x = 0 to 40
        // with sliceAmount 0.5 gives x = 20. It always lies toward +x, at the path's height there.
        sliceTarget.x = from.x+distAmount*sliceAmount;
        sliceTarget.y = Mathf.Lerp(from.y,to.y,sliceAmount);
    }

    public void RunAnimation(){
        if(!WillRun){
            return;
        }

        // With gravity, the speed changes by gravity per second and stays within speedRange.
        // Example: speed 2, gravity 1 and a range of 0 to 2.5 reach 2.5 after half a second.
        // Without gravity the start speed stays constant.
        if(animationData.hasGravity){
            speed += gravity*Time.deltaTime;
            speed = Mathf.Clamp(speed,animationData.speedRange.minValue,animationData.speedRange.maxValue);
        }
        targetTransform.position = Vector3.MoveTowards(targetTransform.position,to,speed*Time.deltaTime);
        Vector3 pos = targetTransform.position;

        // The stage ends within 0.01 of the target, when the camera is vertically too far away, or
        // once the cloud is as near the target as the slice point is. Example: from x 0 to 40 with
        // slice 0.5, it ends when about 20 units remain.
        if(
            Vector3.Distance(pos,to)<0.01f || 
            SkyCloudManager.IsCameraFar(pos) || 
            Vector3.Distance(pos,to)<=Vector3.Distance(sliceTarget,to)
            ){
            WillRun = false;
        }
    }
}

}
