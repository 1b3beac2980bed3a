/*
 * Animates a separate copy of the player's row from its placeholder spot to the child at index 3
 * of the leaderboard content. The shown rank counts toward the real rank as the row travels.
 * MoveEntry sets the ranks and the target and starts the motion. Update moves the row each frame.
 * On arrival it notifies the scroll animation, jumps back to the placeholder and recolours the
 * player's real row through a descriptor. Outside code calls ScrollReached once the scroll has
 * arrived.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenrinex.Leaderboard
{

public class LeaderboardPlayerEntryAnimation : MonoBehaviour
{
    [SerializeField]
    Text rankTXT, scoreTXT, nameTXT;
    [SerializeField]
    Transform content;
    [SerializeField]
    LeaderboardScrollAnimation leaderboardScrollControl;
    [SerializeField]
    float moveSpeed = 1.2f, acceleration;
    [SerializeField]
    float rankSpeed = 10f;
    [SerializeField]
    Color textColor, bannerColor;

    Transform target;
    Vector3 initPlayerPlaceholderPos = new Vector3(), _fromRank = new Vector3(), _toRank = new Vector3();
    bool willMove, willDecel, scrollReached;
    float initialDist, u, v, t;

    Transform playerEntryGen;


    void Awake()
    {
        // Starts hidden; MoveEntry makes it visible.
        gameObject.SetActive(false);
        target = null;
        willMove = willDecel = scrollReached = false;
        initialDist = t = u = v = 0.0f;
    }
    void Update()
    {
        if (willMove)
        {
            // The deceleration branch is entered once, when the row comes within 26% of the
            // starting distance. For example, a row starting 10 units away switches at 2.6 units.
            if (Vector3.Distance(transform.position, target.position) < 0.26f * initialDist && !willDecel)
            {
                willDecel = true;
                u = moveSpeed;
                t = v = 0.0f;
            }
            if (willDecel && !scrollReached)
            {
                t += Time.deltaTime;
                // v grows by acceleration each second and is kept at or above a tenth of u. With
                // moveSpeed 1.2, that floor is 0.12.
                v = u + acceleration * t;
                if (v < u / 10f)
                {
                    v = u / 10f;
                }
                transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
            }
            else if (willDecel && scrollReached)
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
            }

            // The rank is stored in the x of a vector so MoveTowards can step it by rankSpeed per
            // second. The int cast truncates, so the text shows whole ranks.
            _fromRank = Vector3.MoveTowards(_fromRank, _toRank, rankSpeed * Time.deltaTime);
            int rank = (int)_fromRank.x;
            rankTXT.text = "No." + rank;
            // Arriving within 0.1 units shows the exact target rank and stops the motion. The row
            // then returns to the placeholder position, so the next MoveEntry starts from the same
            // spot.
            if (Vector3.Distance(transform.position, target.position) < 0.1f)
            {
                rankTXT.text = "No." + _toRank.x;
                willMove = false;
                leaderboardScrollControl.PlayerEntryReached();

                transform.position = initPlayerPlaceholderPos;

                var entryRecord = playerEntryGen.GetComponent<ScoreRecord>();
                // Recolours the real player row: the banner gets bannerColor, and the name, rank
                // and score texts get textColor. The descriptor records their current colours for
                // a later reset.
                LeaderEntryPropertyColor[] colorProps = new LeaderEntryPropertyColor[4];
                colorProps[0] = new LeaderEntryPropertyColor(bannerColor, entryRecord.Banner);
                colorProps[1] = new LeaderEntryPropertyColor(textColor, entryRecord.EntryName);
                colorProps[2] = new LeaderEntryPropertyColor(textColor, entryRecord.EntryRank);
                colorProps[3] = new LeaderEntryPropertyColor(textColor, entryRecord.EntryScore);

                entryRecord.SetDescriptor(new LeaderEntryDescriptor(colorProps, null));
            }
        }
    }
    public void ScrollReached()
    {
        scrollReached = true;
    }
    /// <summary>
    /// The count runs from fromRank to toRank. For example, going from 60 to 10 at rankSpeed 10
    /// takes five seconds, unless the row arrives first and shows the final rank.
    /// </summary>
    public void MoveEntry(string playerName, int fromRank, int toRank, int score, Transform playerTr)
    {
        playerEntryGen = playerTr;

        _fromRank = new Vector3(fromRank, 0, 0);
        _toRank = new Vector3(toRank, 0, 0);

        gameObject.SetActive(true);

        scoreTXT.text = score + string.Empty;
        nameTXT.text = playerName;

        initPlayerPlaceholderPos = transform.position;
        // The target is the content child at index 3. That is the player's row when the page
        // starts three ranks above the player. With three or fewer rows, this object is hidden and
        // nothing moves.
        if (content.childCount > 3)
        {
            target = content.GetChild(3);
            initialDist = Vector3.Distance(transform.position, target.position);
            willDecel = false;
            willMove = true;
            scrollReached = false;

        }
        else
        {
            gameObject.SetActive(false);
            willMove = false;
        }
    }
}
}
