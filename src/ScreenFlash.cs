/*
 * Flashes the whole screen with a texture that fades out over duration seconds.
 */
using UnityEngine;

public class ScreenFlash : MonoBehaviour
{
	public Texture flashTexture;
	public float duration = 0.2f;

	float left;

	public void Flash()
	{
		left = duration;
	}

	void Update()
	{
		if (left > 0)
			left -= Time.deltaTime;
	}

	void OnGUI()
	{
		if (left <= 0 || !flashTexture)
			return;
		GUI.color = new Color(1, 1, 1, left / duration);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture);
		GUI.color = Color.white;
	}
}
