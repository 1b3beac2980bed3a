/*
 * Keeps the list of hero profiles and maps the selected hero ID, which is stored in PDATA, to its
 * profile. It raises heroChanged when the selection changes through this manager. Lookup scans the
 * list, and an ID with no profile yields null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	public class MadHeroManager : ScriptableObject 
	{

		public List<MadHeroProfile> profiles = new List<MadHeroProfile>();

		public event Action<MadHeroProfile> heroChanged;

		public MadHeroProfile GetProfile( MadHeroID mhID )
		{
			foreach(var p in profiles) if(p.heroID == mhID) return p;
			return null;
		}

		public MadHeroID currentlySelectedHeroID
		{
			get { return PDATA.currentlySelectedHero; }
			set 
			{
				// Setting the same ID does nothing, so listeners fire only on a real change.
				if(PDATA.currentlySelectedHero != value)
				{
					PDATA.currentlySelectedHero = value;
					if(heroChanged != null)
						heroChanged(currentlySelectedHeroProfile);

				}
			}
		}
		public MadHeroProfile currentlySelectedHeroProfile
		{
			get { return GetProfile(currentlySelectedHeroID); }
		}
	}
