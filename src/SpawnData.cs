using System.Collections.Generic;
using UnityEngine;

/*
 * This is used to generate data for one level
 */

public class SpawnData : ScriptableObject
{
    public List<SpawnWave> waves;
    public List<SpawnType> SpawnTypes
    {
        get
        {
            return spawnTypes;
        }
    }
    [SerializeField]
    private List<SpawnType> spawnTypes;

    public float delay_between_waves;
	public float nightLength = 180;
	
	public int numberOfBoards = 5;
}
