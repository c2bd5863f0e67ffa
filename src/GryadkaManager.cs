/*
 * Keeps the farm plots in a SortedList that is read from and written back to PlayerPrefs under the
 * FarmState key, and unlocks the first plot on construction. Indexes are positions in the list's
 * key order, not keys, and each unlock saves the list.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Gryadka
{
	public int upgradeLevel;
	public bool isAvailable;
	public string GryadkaName;
	private int GryadkaBestScores;
	private int UserScores;
	private int UserStars;
}

public class GryadkaManager
{
	private SortedList GryadkaList;
	
	public GryadkaManager()
	{
		GryadkaList = Helper.DeserializeData(PlayerPrefsCollection.FarmState.ToString());
		//Ставим первую грядку открытой
		UnlockGryadka(0);
	}
	
	public SortedList GetGryadkaList()
	{
		return GryadkaList;
	}
	
	public void UnlockGryadka(int index)
	{
		// An index at or beyond Count is ignored and nothing is saved.
		if(index < GryadkaList.Count)
		{
			Gryadka item = GryadkaList.GetByIndex(index) as Gryadka;
			item.isAvailable = true;
			SaveGryadkaList();
		}
	}
	
	public void UnlockNextGryadka()
	{
		for(int i=0; i!=GryadkaList.Count; i++)
		{
			// Only the first locked plot in positional order is opened.
			if(!GetGryadkaByIndex(i).isAvailable)
			{
				UnlockGryadka(i);
				break;
			}
		}
		SaveGryadkaList();
	}
	
	public void UnlockAllGryadkas()
	{
		for(int i=0; i!=GryadkaList.Count; i++)
		{
			UnlockGryadka(i);
		}
		SaveGryadkaList();
	}
	
	public Gryadka GetGryadkaByIndex(int index)
	{
		return GryadkaList.GetByIndex(index) as Gryadka;
	}
	
	/// <summary>
	/// This changes only the in-memory list; it reaches PlayerPrefs with the next save from an
	/// unlock.
	/// </summary>
	public void SetGryadkaByIndex(int index, object Gryadka)
	{
		GryadkaList.SetByIndex(index, Gryadka);
	}
	
	public int GetGryadkaCount()
	{
		return GryadkaList.Count;
	}
	
	private void SaveGryadkaList()
	{
		PlayerPrefs.SetString(PlayerPrefsCollection.FarmState.ToString(), Helper.SerializeData(GryadkaList));
		PlayerPrefs.Save();
	}
}
