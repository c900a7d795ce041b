/*
 * Describes one spawn wave's make-up and timing. Enumerating it puts each WaveItem's type index
 * into a bag quantity times, orders the bag with RandomBag and yields at most total_zombies
 * indices.
 */
using System;
using System.Linq;

using System.Collections.Generic;

using UnityEngine;
using System.Collections;

// This creates a wave object

public class SpawnWave : ScriptableObject, IEnumerable<int>
{
    [Serializable]
    public class WaveItem
    {
        public int type_index;
        public int quantity;
    }
	
	public bool playBossTrack;
    public WaveItem[] quantities;
	public int total_zombies = 10;
	public int max_zombies_on_screen = 8;
	
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	
	public float minSpawnTime = 3.0f;
	public float maxSpawnTime = 5.0f;
	public float delayBeforeWave=5.0f;
	
	public float GetDelay()
	{
		// Returns a float delay between minSpawnTime and maxSpawnTime, for example between 3 and 5
		// seconds with the defaults.
		return UnityEngine.Random.Range(minSpawnTime,maxSpawnTime);
	}
	
	public IEnumerator<int> GetEnumerator()
	{
		var bag = new List<int>();
		
		foreach (var item in quantities)
        {
            var count = item.quantity;
			// The post-decrement adds exactly quantity copies; a quantity of 0 or less adds none.
			while (count-->0)
				bag.Add(item.type_index);
			
		}
		return bag.RandomBag().Take(total_zombies).GetEnumerator();
	}
}
