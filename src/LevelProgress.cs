/*
 * Tracks one level's three nights, each with a best score and best star, plus the index of the
 * next night to play. Records are built either from a decoded save hash or fresh for a given id.
 * GetSaveData writes the same keys the hash constructor reads.
 */
using UnityEngine;
using Hashtable = System.Collections.Hashtable;

public class LevelProgress
{
	public string id;

	public bool storyComplete;
	public int currentNightIndex;
	public NightStats[] nights;
	
	public LevelProgress(Hashtable data){
		
		id = (string)data["id"];
		storyComplete = (bool)data["storyComplete"];
		// Numbers must arrive as boxed doubles, because unboxing needs the exact type. They are
		// then narrowed to int.
		currentNightIndex = (int)((double)data["currentNightIndex"]);
		nights = new NightStats[3];
		nights[0] = new NightStats((int)((double)data["score0"]),(int)((double)data["star0"]));
		nights[1] = new NightStats((int)((double)data["score1"]),(int)((double)data["star1"]));
		nights[2] = new NightStats((int)((double)data["score2"]),(int)((double)data["star2"]));
	}
	
	public LevelProgress(string id)
	{
		this.id = id;
		
		int numNights = 3;
		
		currentNightIndex  = 0;
		
		nights = new NightStats[numNights];
		
		for (int i=0; i < numNights; i++)
		{
			nights[i] = new NightStats();
		}
		
	}
	
	public Hashtable GetSaveData(){
		Hashtable data = new Hashtable();
		data["id"] = id;
		data["storyComplete"] = storyComplete;
		data["currentNightIndex"] = currentNightIndex;
		
		data["score0"]=nights[0].score;
		data["star0"]=(int)nights[0].star;
		
		data["score1"]=nights[1].score;
		data["star1"]=(int)nights[1].star;
		
		data["score2"]=nights[2].score;
		data["star2"]=(int)nights[2].star;
		
		return data;
	}
	
	public int TotalScore{
		get{
			int score=0;
			foreach(NightStats stat in nights){
				score+=stat.score;
			}
			return score;
		}
	}
	
	
	private NightStats CurrentNight
	{
		get{ return nights[currentNightIndex]; }
	}


	public int[] GetStars(){
		int[] stars = new int[nights.Length];
		for (int i =0; i < nights.Length; i ++)
		{
			stars[i] = (int)nights[i].star;
		}
		return stars;
	}

	public bool CheckAchievement(){
		for (int i =0; i < nights.Length; i ++)
		{	
			if(nights[i].star != StarType.Gold){
				return false;
			}
		}
		return true; 
	}

	public void LevelComplete(StarType s)
	{
		
		// The star is replaced only if its enum value is higher than the stored one.
		if (s > CurrentNight.star)
		{
			CurrentNight.star = s;
		}
		
		currentNightIndex++;
		
		// For example, index 2 becomes 3, which equals the night count, so it wraps to 0 and the
		// story is marked complete.
		if (currentNightIndex == nights.Length)
		{
			currentNightIndex = 0;

			storyComplete = true;
		}
	}
	
	public void RestartLevel(bool storyWasComplete){
		storyComplete = storyWasComplete;
		// Steps back one night, wrapping from 0 to 2, and restores the given flag. Stars and
		// scores are left unchanged.
		currentNightIndex --;
		if(currentNightIndex < 0){
			currentNightIndex = nights.Length -1;
		}
	}
	
	public bool SubmitScore(int score)
	{
		// Affects only the night at the current index.
		return CurrentNight.SubmitScore(score);
	}

	public int GetNight(){
		// One-based night number, so index 0 reports night 1.
		return currentNightIndex + 1;
	}
}

[System.Serializable]
public class NightStats
{
	public int score;
	public StarType star;
	
	public NightStats()
	{
		
	}
	public NightStats(int score, int star){
		this.score = score;
		this.star=(StarType)star;
	}
	
	public bool SubmitScore(int newScore)
	{
		// Keeps the best score and returns true only when the new score beats it.
		if (newScore > score)
		{
			score = newScore;
			return true;
		}
		return false;
	}
}
