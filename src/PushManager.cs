/*
 * Schedules a daily-reward local notification whenever this component wakes, using a one-minute
 * delay instead of one day when test mode is set. The static instance lets other code call
 * SchedulePush again.
 */
using UnityEngine;
using FishSpace;

[RequireComponent(typeof(LocalNotification))]
[RequireComponent(typeof(ReschedulePushOnEvents))]
public class PushManager : MonoBehaviour
{

    public static PushManager instance;

    HardData<bool> thisSessionStarted;


	[SerializeField]bool _testMode = false;

    public bool IsTestMode
	{
		get
		{
			return _testMode;
		}
	}


    const float pushDelayTimeInHour = 24;

    const string pushTitle = "Daily reward!";
    const string pushDescription = "Did you get your reward today?";

	[SerializeField]Color32 pushNotificationColor = new Color32(255, 68, 68, 255);
    private void Awake()
    {
        instance = this;
        if(thisSessionStarted == null)
        {
            thisSessionStarted = new HardData<bool>("thisSessionStartedFlagForPush", false);
            thisSessionStarted.value = true;
            SchedulePush();
        }
        else if(thisSessionStarted.value == false)
        {
            thisSessionStarted.value = true;
            SchedulePush();
        }
    }


    public void SchedulePush()
    {
        // Id 1 is cancelled before resending under id 1, keeping one scheduled reminder slot.
        LocalNotification.CancelNotification(1);

        // Ticks per day over ticks per millisecond gives 86,400,000 ms, one day; test mode uses
        // 60,000 ms.
        long deliveryTime = System.TimeSpan.TicksPerDay / System.TimeSpan.TicksPerMillisecond;
        if (_testMode) deliveryTime = 60 * 1000;

        LocalNotification.SendNotification(1, deliveryTime, pushTitle, pushDescription, pushNotificationColor);
    }
}
