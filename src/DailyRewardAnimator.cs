/*
 * Plays a reward reveal. Start records the rest pose of the chest and cards and wires the end
 * button. startshow resets that pose, fills the reward texts, and runs two coroutines at once.
 * cardout raises the chest and then flies the cards out. ChangeStateCo fades the background and
 * fliers in. Pressing the end button makes closesesame restore the pose and grant the reward
 * chosen by claimdaily, and then fades everything out, so Start must run before startshow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class DailyRewardAnimator : MonoBehaviour {
	public FadeInOutScript faderBG;
	public float animateTime;
	public List<TransitionInOutScript> fliers;
	public float flyTimeGap;
	public Transform chest,card_gem,card_flies;
	public float chestuptime;
	public float chestupdistance;
	public float carduptime;
	public float cardupdistance;
	public float cardupdistanceV;
	public float cardupdistanceH;
	public float cardmaxscale;
	public Button endbtn;
	public Text gemtext,flytext;
	public int gemrewardsize, flyrewardsize, fbgemrewardsize;
	public Image dailrewardtitle;
	/// <summary>
	/// Set in Awake; if several copies wake, the last one is kept.
	/// </summary>
	public static DailyRewardAnimator instance;

	/// <summary>
	/// Rest pose taken once in Start, then restored by both startshow and closesesame.
	/// </summary>
	Vector3 chestpos,cardpos_gem,cardpos_flies,cardscale_gem,cardscale_flies;
	/// <summary>
	/// True grants daily gems plus fireflies on close; false grants only fbgemrewardsize gems.
	/// </summary>
	bool claimdaily = true;


	void Awake(){
		instance = this;
	}
	void Start () {
		chestpos = chest.localPosition;
		cardpos_gem = card_gem.localPosition;
		cardpos_flies = card_flies.localPosition;
		cardscale_gem = card_gem.localScale;
		cardscale_flies = card_flies.localScale;
		// Listeners run in the order they were added, so the reward is granted and the pose reset
		// before the fade-out begins.
		endbtn.onClick.AddListener (closesesame);
		endbtn.onClick.AddListener (() => StartCoroutine(ChangeStateCo(false)));
	}

	void Update () {

	}

	public void startshow(bool daily_or_fb){
		//reset items.
		chest.localPosition = chestpos;
		card_gem.localPosition = cardpos_gem;
		card_flies.localPosition = cardpos_flies;
		card_gem.localScale = cardscale_gem;
		card_flies.localScale = cardscale_flies;
		chest.gameObject.SetActive(true);
		// Only the gem amount depends on the mode; the fly text is filled even when its card stays
		// hidden.
		gemtext.text = daily_or_fb ? (gemrewardsize.ToString ()) : (fbgemrewardsize.ToString ());
		flytext.text = (flyrewardsize.ToString ());
		dailrewardtitle.enabled = daily_or_fb;
		claimdaily = daily_or_fb;
		// Both coroutines start on the same frame; cardout first waits for the chest rise.
		StartCoroutine (cardout (daily_or_fb));
		StartCoroutine (ChangeStateCo(true));
	}

	IEnumerator chestup(){
		float timer = 0;
		// Constant speed of chestupdistance/chestuptime per second, e.g. 2 units over 0.5 s moves
		// 4 units per second.
		while (timer <= chestuptime) {
			timer += Time.deltaTime;
			chest.Translate (Vector3.up * (chestupdistance/chestuptime) * Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator cardout(bool daily){
		yield return StartCoroutine(chestup ());
		card_gem.gameObject.SetActive (true);
		// The fireflies card appears only for the daily reward.
		card_flies.gameObject.SetActive (daily);
		// gemDir is the unit diagonal and fliesDir its horizontal mirror. With V=3, H=4: pathLength=5,
		// gemDir=(0.8,0.6).
		Vector3 gemDir = (Vector3.up * cardupdistanceV + Vector3.right * cardupdistanceH).normalized;
		Vector3 fliesDir = gemDir;
		fliesDir.x = -gemDir.x;
		float pathLength = Mathf.Sqrt (cardupdistanceV * cardupdistanceV + cardupdistanceH * cardupdistanceH);
		float timer = 0;
		while (timer <= carduptime) {
			timer += Time.deltaTime;
			if (daily) {
				card_gem.Translate (gemDir * (pathLength / carduptime) * Time.deltaTime);
				card_flies.Translate (fliesDir * (pathLength / carduptime) * Time.deltaTime);
				// Scale grows from the rest scale to cardmaxscale times it, e.g. max 2 at half
				// time gives 1.5; Mathf.Lerp clamps t past 1 on the last frame.
				card_gem.localScale = cardscale_gem * Mathf.Lerp (1f, cardmaxscale, timer / carduptime);
				card_flies.localScale = cardscale_flies * Mathf.Lerp (1f, cardmaxscale, timer / carduptime);
			}else {
				// The fb reward moves straight up by cardupdistance; the diagonal V/H settings are
				// not used here.
				card_gem.Translate (Vector3.up * (cardupdistance/carduptime) * Time.deltaTime);
				card_gem.localScale = cardscale_gem * Mathf.Lerp (1f, cardmaxscale, timer / carduptime);
			}
			yield return null;
		}
	}

	void closesesame(){
		chest.localPosition = chestpos;
		card_gem.localPosition = cardpos_gem;
		card_flies.localPosition = cardpos_flies;
		card_gem.localScale = cardscale_gem;
		card_flies.localScale = cardscale_flies;
		chest.gameObject.SetActive(false);
		if (claimdaily) {
			PlayerManager.AddRemoveGems (gemrewardsize);
			PlayerManager.AddRemoveFireFlies (flyrewardsize);
		} else {
			PlayerManager.AddRemoveGems (fbgemrewardsize);
		}
	}

	/// <summary>
	/// When enabling, the fader is activated first so it can animate, and each flier gets
	/// i*flyTimeGap as its third argument (0, 0.1, 0.2 for a gap of 0.1). When disabling, every
	/// flier starts without that argument. In both cases the coroutine waits only on the fader, not
	/// on the fliers.
	/// </summary>
	IEnumerator ChangeStateCo(bool enable, Action onTransitionComplete = null)
	{
		if(enable)
		{	
			faderBG.gameObject.SetActive(true);
			for(int i=0;i<fliers.Count;i++){
				StartCoroutine( fliers[i].TransitionCO(enable, animateTime, i*flyTimeGap) );
			}
			yield return StartCoroutine(faderBG.TransitionCO(enable, animateTime));
		}
		else
		{
			for(int i=0;i<fliers.Count;i++){
				StartCoroutine( fliers[i].TransitionCO(enable, animateTime) );
			}
			yield return StartCoroutine(faderBG.TransitionCO(enable, animateTime));
			// Deactivated only after its fade-out has finished.
			faderBG.gameObject.SetActive(false);
		}

		//If transition in complete or transition out complete then this func will be called
		if( onTransitionComplete != null )
			onTransitionComplete();
	}
}
