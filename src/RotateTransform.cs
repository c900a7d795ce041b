using UnityEngine;

public class RotateTransform : MonoBehaviour {
	
	// Update is called once per frame
	public void Update () {
        transform.Rotate(Vector3.up, Time.deltaTime * 100f);
	}
}
