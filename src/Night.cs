/*
 * One night of a level: its zombie waves, clock and planks, and the narratives it can show.
 */
using System;

[Serializable]
public class Night
{
	public SpawnData spawn_data;
	public NarrativeData[] narratives = new NarrativeData[0];
}
