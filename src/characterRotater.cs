/*
 * Shows hero models as a five-slot carousel. Start orders the models by MadHeroID and picks an
 * offset that puts the selected hero in the centre slot. It then builds the five slot layouts and
 * places every model. A swipe in the hero shop, or a button, starts a move. Update interpolates
 * each model toward its neighbouring slot. When the move ends, the offset shifts, which updates
 * the highlighted hero in HeroShopUI and reports it to analytics. The fixed arrays and %5
 * arithmetic assume exactly five models.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One slot's layout: depth becomes local z, pos becomes local x, and scale multiplies the model's
/// own scale.
/// </summary>
public struct threfloat{
	public float depth;
	public float pos;
	public float scale;
	public threfloat(float d,float p,float s){
		this.depth = d;
		this.pos = p;
		this.scale = s;
	}
}
public class characterRotater : MonoBehaviour {
	public List<HeroIdentifier> heroItemList;
	private List<Transform> charactermodels = new List<Transform>();
	/// <summary>
	/// Original model scales, so each slot scale is relative to its model.
	/// </summary>
	private Vector3[] localscales = new Vector3[5];
	private threfloat[] storage = new threfloat[5];//depth,position, Scale
	public float secondaryscale;
	public float secondarytranslation;
	public float secondarydepth;
	public float tertiaryscale;
	public float tertiarytranslation;
	public float tertiarydepth;
	public float animatetime;
	public float elapsedtime;
	public bool move,right;
	/// <summary>
	/// Model index maps to slot (index+offset)%5; slot 2 is the centre.
	/// </summary>
	private int offset = 2;

	public HeroShopUI charui;
	/// <summary>
	/// Inverse of that mapping: with five models and offset 3, index (5-3+2)%5=4 sits in slot
	/// (4+3)%5=2.
	/// </summary>
	MadHeroProfile highlightedHeroProfile {get{return this.charactermodels[(this.charactermodels.Count - this.offset + 2)%5].GetComponent<HeroIdentifier>().heroProfile;}}

	void increaseoffset(){
		// Wraps within 0..4; raising the offset moves every model one slot to the right.
		if(++offset>4)
			offset = 0;
		charui.SetHighlightedHeroOnUI (this.highlightedHeroProfile);
		CyneDorAnalyticsHandler.ReportHero (CyneDorAnalyticsHandler.Actions_HeroMenu.BROWSE_TO, this.highlightedHeroProfile.heroID);
	}

	void decreaseoffset(){
		if(--offset<0)
			offset = 4;
		charui.SetHighlightedHeroOnUI (this.highlightedHeroProfile);
		CyneDorAnalyticsHandler.ReportHero (CyneDorAnalyticsHandler.Actions_HeroMenu.BROWSE_TO, this.highlightedHeroProfile.heroID);
	}

	void OnSwipe(Dir dir)
	{
		if (UIHub.menuState != MenuState.MENU)
			return;


		if (UIHub.currentScreenType != ScreenType.HERO_SHOP)
			return;
		
		// Directions other than LEFT and RIGHT are ignored.
		switch(dir)
		{
		case Dir.LEFT:
			moveleft ();
			break;
		case Dir.RIGHT:
			moveright ();
			break;
		}
	}
	void Start () {
		ReferenceHub.instance.InputMan.OnSwipe +=OnSwipe;
		// Built only once, in MadHeroID order, taking the first hero with each id; ids with no
		// hero are skipped.
		if (charactermodels.Count == 0){
			foreach( MadHeroID enumVal in (MadHeroID[])Enum.GetValues(typeof(MadHeroID))){
				foreach (HeroIdentifier hero in heroItemList){
					if (hero.heroID == enumVal){
						charactermodels.Add (hero.transform);
						break;
					}
				}
			}
		}

		int index = -1;

		for(int  i = 0; i < charactermodels.Count; i++) {
			// If several models match, the last one wins.
			if (charactermodels[i].GetComponent<HeroIdentifier>().heroID == PlayerManager.instance.madHeroManager.currentlySelectedHeroID)
				index = i;
		}

		if (index == -1){
			Debug.LogError ("!!!!!!!!!");
		}
		// Puts the selected hero in slot 2, e.g. index 1 of 5 gives offset 1 and slot (1+1)%5=2.
		// If no hero matched, index -1 gives offset 3.
		offset = (charactermodels.Count-index+2)%5;


		//storage stores depth, pos and scale
		storage[0] = new threfloat(tertiarydepth, -tertiarytranslation, tertiaryscale);
		// The layout is mirrored around the centre slot: slots 1 and 3 are inner, and slots 0 and
		// 4 are outer.
		storage[1] = new threfloat(secondarydepth, -secondarytranslation, secondaryscale);
		storage[2] = new threfloat(0f, 0f, 1f);
		storage[3] = new threfloat(secondarydepth, secondarytranslation, secondaryscale);
		storage[4] = new threfloat(tertiarydepth, tertiarytranslation, tertiaryscale);
		//original scales storage

		for (int i = 0; i < 5; i++) {
			// Reads indexes 0..4, so the list needs five entries; missing models are skipped.
			if (charactermodels [i]) {
				localscales [i] = charactermodels [i].localScale;
			} 
		}


		for (int k = 0; k < 5; k++) {
			// A ratio of 0 puts every model exactly on its slot.
			rotater (0f, true, k);
		}
		charui.SetHighlightedHeroOnUI (this.highlightedHeroProfile);
	}

	void Update () {
		if (move) {
			// Unscaled time keeps the carousel moving even when Time.timeScale is 0.
			elapsedtime += Time.unscaledDeltaTime;
			float ratio;
			// The last frame snaps to ratio 1, so each model lands exactly on the slot that the
			// shifted offset then assigns it.
			if (elapsedtime > animatetime) {
				move = false;
				elapsedtime = 0f;
				ratio = 1f;
			} else {
				ratio = elapsedtime / animatetime;
			}
			for (int i = 0; i < 5; i++) {
				rotater (ratio, right, i);
			}
			if (!move) {
				if (right)
					increaseoffset ();
				else
					decreaseoffset ();
			}
		}
}

	//below are public functions for the buttons on characters
	public void moveright(){
		// Presses are ignored while a move is in progress.
		if(!move){
			move = true;
			right = true;
			elapsedtime = 0f;
		}
	}
	public void moveleft(){
		if(! move){
			move = true;
			right = false;
			elapsedtime = 0f;
		}
	}



	/// <summary>
	/// Places one model partway between its slot and the neighbouring slot, with ratio clamped to
	/// 0..1.
	/// </summary>
	void rotater(float ratio, bool L2R, int index){
		if(ratio<0){
			ratio = 0f;
		}
		if(ratio>1){
			ratio = 1f;
		}

		float curdepth,curpos, curscale, finaldepth,finalpos, finalscale;

		int i = (index+offset)%5;
		int j = L2R? i + 1 : i - 1;
		curdepth = storage[i].depth;
		curpos = storage[i].pos;
		curscale = storage[i].scale;
		// A model whose target falls off either end is placed at the other end without interpolating:
		// leftward at slot 4, rightward at slot 0; the layout at ratio = 0 (Start) keeps it at slot 4.
		if(j<0){
			curdepth = finaldepth = storage[4].depth;
			curpos = finalpos = storage[4].pos;
			curscale = finalscale = storage[4].scale;
		}
		else if(j>4){
			curdepth = finaldepth = storage[ratio > 0 ? 0 : 4].depth;
			curpos = finalpos = storage[ratio > 0 ? 0 : 4].pos;
			curscale = finalscale = storage[ratio > 0 ? 0 : 4].scale;
		}
		else {
			finaldepth = storage[j].depth;
			finalpos = storage[j].pos;
			finalscale = storage[j].scale;
		}
		//Position the character model after animation
		if (charactermodels [index]) {
			// x comes from the slot position, z from its depth, and y is fixed at 0.
			charactermodels[index].localPosition = new Vector3(
				Mathf.Lerp(curpos,finalpos,ratio),
				0f,
				Mathf.Lerp(curdepth,finaldepth,ratio)
			);
			charactermodels[index].localScale = ((Mathf.Lerp(curscale,finalscale,ratio)) * localscales[index]);
		}
	}
}
