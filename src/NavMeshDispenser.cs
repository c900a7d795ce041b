/*
 * Hands out the NavMesh of the level or overworld now loaded: LevelData and MuseumOverworld set it,
 * the walkers read it.
 */
using UnityEngine;

public class NavMeshDispenser : MonoBehaviour
{
	public NavMesh LevelNavMesh { get; set; }

	public NavMesh mesh
	{
		get { return LevelNavMesh; }
	}
}
