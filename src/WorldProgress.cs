/*
 * Groups one world's level records by id. GetLevel lowercases and trims the requested id before
 * lookup and returns null if no level matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldProgress
{
	
	public string id;
	
	public Dictionary<string,LevelProgress> 	levels = new Dictionary<string, LevelProgress>();
	
	public WorldProgress ()
	{

	}	
	
	public WorldProgress(string id){
		this.id = id;
	}

	public LevelProgress GetLevel(string level){
		
		if(levels.ContainsKey(level.ToLower().Trim())){
			return levels[level.ToLower().Trim()];
		}
		return null;
	}	
}
