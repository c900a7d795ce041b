using UnityEngine;

public class ZombieKingDeathParticles : MonoBehaviour {



	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
