/*
 * Holds one hero's price, currency choice and sprites. Unlocked and selected state come from
 * PDATA, and balances come from PlayerManager. UnlockNow charges fireflies or gems, as needsGem
 * picks, or logs an error when the balance is short.
 */
using UnityEngine;
using UnityEngine.UI;
	[System.Serializable]
	public class MadHeroProfile : ScriptableObject 
	{
		public MadHeroID heroID;
		public string title;
		public string abilityDescription;
		public int cost;
		public bool needsGem;
		public Sprite profilePicture;
		public Sprite deathCamPicture;

		public bool isUnlocked
		{
			get { return PDATA.IsUnlocked( heroID ); }
		}
		public bool isSelected
		{
			get { return PDATA.currentlySelectedHero == heroID; }
		}
		public bool canUnlock
		{
			get{ 

				if ( isUnlocked ) return false;
				// For example, with a cost of 50 and needsGem false, 40 fireflies gives false.
				if ( !needsGem) return PlayerManager.GetFireflyBalance() >= cost;
				return PlayerManager.GetGemBalance() >= cost;  				
			}
		}
		public bool canSelect
		{
			get{ return isUnlocked; }
		}
		public void UnlockNow()
		{
			if(!needsGem)
			{
				if( PlayerManager.GetFireflyBalance() >= cost )
				{	
					PDATA.UnlockNow(heroID);
					PlayerManager.AddRemoveFireFlies(-cost);
					return;
				}
			}
			else
			{
				if( PlayerManager.GetGemBalance() >= cost )
				{	
					PDATA.UnlockNow(heroID);
					PlayerManager.AddRemoveGems(-cost);
					return;
				}
			}
			Debug.LogError("Not enough balance!");
		}
		public void SelectNow()
		{
			// Writes PDATA directly, bypassing the heroChanged notification in MadHeroManager's
			// setter.
			if(canSelect)
				PDATA.currentlySelectedHero = heroID;
			else
				Debug.LogError("Cant Select Hero, Probably Not Unlocked!");
		}
	}
