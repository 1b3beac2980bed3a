/*
 * Shows a five-star rating prompt after enough in-game minutes have passed between level loads,
 * until the player submits a rating. Start subscribes to LevelManager's load event and takes the
 * minute counter from Timekeeper, so both singletons must exist first. Each load compares elapsed
 * minutes with the minute of the last prompt. Clicking a star sets the score and swaps the later
 * button for submit. Any submission marks the request as granted, and only five stars also opens
 * the store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatingManager : MonoBehaviour {
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button laterButton;
    [SerializeField] private Button BGButton;
    [SerializeField] private Button[] StarButtons = new Button[5];
    [SerializeField] private Image[] StarImgs = new Image[5];
    [SerializeField] private Button submitButton;
    [SerializeField] GameObject submitButtonHolder;

    [SerializeField] TransitionInOutScript ratingflier;

    private FishSpace.HardData<bool> requestGranted;
    private FishSpace.HardData<bool> firstTImeOpen;
    private FishSpace.HardData<int> ingameMinutesPassedTillLastRequest;

    private FishSpace.HardData<int> minutesElapsedWhileInGame;

    [SerializeField] int initialRequestGap;
    [SerializeField] int regularRequestGap;

    private int score;

    // Use this for initialization
    void Start () {
        LevelManager.instance.loadingFinished += OnLevelLoadFinishedCallback;
        requestGranted = new FishSpace.HardData<bool>("REQUEST_GRANTED_FLAG", false);
        firstTImeOpen = new FishSpace.HardData<bool>("REQUEST_OPEN_FIRST_TIME_FOR_SESSION", true);
        ingameMinutesPassedTillLastRequest = new FishSpace.HardData<int>("TIME_STORED_FOR_NEXT_REQUEST", 0);
        minutesElapsedWhileInGame = Timekeeper.instance.GetTimeDataInMinutes();


        submitButtonHolder.SetActive(false);

        laterButton.onClick.AddListener(() => Cancelater());
        cancelButton.onClick.AddListener(() => Cancelater());
        BGButton.onClick.AddListener(() => Cancelater());
        submitButton.onClick.AddListener(() => submitScore(score));

        for (int i=0; i<5; i++)
        {
            // Copying i gives each listener its own index; capturing i directly would pass 5 to
            // every star.
            int index = i;
            StarButtons[i].onClick.AddListener(() => clickstar(index));
        }

    }

    void OnEnable()
    {
	}

	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.Space))
        {
            showRateRequest();
        }

    }
    void Cancelater()
    {
        hideRateRequest();
    }
    void submitScore(int score)
    {

        // Any score below five just stops future prompts; five also opens the store listing.
        if (score < 5)
        {
            CancelForever();
        }
            
        else
        {
            
            takeustorate();
            
            CancelForever();

        }

        submitbuttonbringer(false);

        // Hides later after a submission; showRateRequest shows it again if the prompt reopens.
        laterButton.gameObject.SetActive(false);

        hideRateRequest();

    }
    void clickstar(int ind)
    {
        // Lights stars up to the clicked one: index 2 shows stars 0 to 2 and gives score 3.
        for (int i = 0; i < 5; i++)
        {
            StarImgs[i].gameObject.SetActive(ind >= i);
        }

        score = ind + 1;

        submitbuttonbringer(true);


    }

    void submitbuttonbringer(bool enable)
    {
        submitButtonHolder.SetActive(enable);
        laterButton.gameObject.SetActive(!enable);
    }

    public void showRateRequest()
    {
        submitButtonHolder.SetActive(false);
        laterButton.gameObject.SetActive(true);

        // Clears lit stars so a reopened prompt starts empty.
        for (int i = 0; i < 5; i++)
        {
            StarImgs[i].gameObject.SetActive(false);
        }


        submitbuttonbringer(false);

        ratingflier.TransitionDo(this, true);

        // Clearing this flag switches later checks from initialRequestGap to regularRequestGap.
        if (firstTImeOpen.value)
        {
            firstTImeOpen.value = false;
        }
    }

    private void hideRateRequest()
    {
        ratingflier.TransitionDo(this, false);
    }
    void takeustorate()
    {
        Debug.Log("5 STAR RATING!!!");
        // Opens the store page for this app's identifier.
        Application.OpenURL("market://details?id=" + Application.identifier + "&reviewId=0");
    }

    void CancelForever()
    {
        // Once set, level loads no longer show the prompt.
        requestGranted.value = true;
        Cancelater();
        Debug.Log("Thank You");
    }

    void OnLevelLoadFinishedCallback()
    {
        Debug.Log(" new level loaded. rating manager attemting to request rating");
        if (!requestGranted.value)
        {
            Debug.Log(" request still hanging. calculating if its time for a new request");
            int neededGap = regularRequestGap;
            if (firstTImeOpen.value)
                neededGap = initialRequestGap;

            // Needs strictly more than the gap: with last 10, current 25 and gap 15, the
            // difference of 15 is too soon, and at 26 it shows.
            if (minutesElapsedWhileInGame.value - ingameMinutesPassedTillLastRequest.value > (neededGap))
            {
                Debug.Log(" Its time to show another request");
                showRateRequest();
                // Storing the current minute restarts the gap from this showing.
                ingameMinutesPassedTillLastRequest.value = minutesElapsedWhileInGame.value;
            }
            else
            {
                Debug.Log(" too soon for another request. minutes passed is only " + (minutesElapsedWhileInGame.value - ingameMinutesPassedTillLastRequest.value));
                Debug.Log(" last min = " + ingameMinutesPassedTillLastRequest.value + "; current min = " + minutesElapsedWhileInGame.value + "; needed gap = " + neededGap);
            }
        }
        else
        {
            Debug.Log(" request already granted. no need for new request");
        }
    }

}
