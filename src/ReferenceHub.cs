using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide access point; Awake sets the static instance, so other scripts should read it from
/// Start onward, not from their own Awake.
/// </summary>
public class ReferenceHub : MonoBehaviour {
  public static ReferenceHub instance;
  public GameObject playerObject, mainCameraObject;
  public ResetManager resetManager;
  [SerializeField] DampedFollower cameraFollowerScript;

  public LevelAssets levelAssets;
  public PowerUpProfiles powerUpAssets;
  public MadHeroManager heroAssets;
  public Transform CamHolderReference {
    get; private set; 
  }
  public Camera MainCamera { // 3D MainCamera
    get; private set; 
  }
  public Animator MainCameraAnimator { // animator on MainCamera
    get; private set;
  }

  // Script References
  public PlayerManager PlayerMan {
    get; private set;
  }
  public PlayerFeatureManager PlayerFeatureMan {
    get; private set;
  }
  public InputManager InputMan {
    get; private set;
  }

  public DampedFollower DampedFollowerOnCam {
    get; private set;
  }
  void Awake () {
    instance = this;
    // These lookups assume the player and camera objects carry the components; a missing one
    // leaves the property null.
    InputMan = playerObject.GetComponent<InputManager>();
    PlayerMan = playerObject.GetComponent<PlayerManager>();
    PlayerFeatureMan = playerObject.GetComponent<PlayerFeatureManager>();
    MainCamera = mainCameraObject.GetComponent<Camera>();
    MainCameraAnimator = mainCameraObject.GetComponent<Animator>();
    cameraFollowerScript.target = playerObject.transform;
    // Hands the camera animator to the feature manager here, so it must run after
    // MainCameraAnimator is assigned.
    PlayerFeatureMan.camAnim = MainCameraAnimator;

    CamHolderReference = cameraFollowerScript.transform;
    // Looks up the same component already referenced by cameraFollowerScript.
    DampedFollowerOnCam = cameraFollowerScript.GetComponent<DampedFollower>();
  }
}
