using UnityEngine;

/// <summary>
/// On every WeaponAnimation hit, enables LightOnFire on each zombie in the level spawner's list.
/// Zombies without that component are skipped.
/// </summary>
public class SetEveryoneOnFire : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<WeaponAnimation>().Hit += (_,__) => { Ignite(); };
	}

    void Ignite()
    {
        foreach (var z in Static.LevelData.ZombieSpawner.Zombies)
        {
            var l = z.GetComponent<LightOnFire>();
            if (l)
                l.enabled = true;
        }
    }
}
