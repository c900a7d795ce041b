/*
 * Shows a full-screen loading background with an animated hourglass, and keeps a single instance
 * through Static.LoadingBar. Run advances the animation clock until SkipToEnd sets its flag, and
 * the coroutine SkipToEnd returns waits until Run has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingBar : MonoBehaviour
{
	public Texture2D Hourglass;
	public Texture2D loading_background;

	private float time;
	private bool skip_to_end;
	private bool finished_loading;
	private float completion;
	public int numberOfCycles = 1;

	void Awake()
	{
		if(Static.LoadingBar != null)
		{
			Destroy(gameObject);
			return;
		}

		Static.LoadingBar = this;

		StartCoroutine(Run());
	}

	public Coroutine SkipToEnd()
	{
		skip_to_end = true;
		return StartCoroutine(WaitForEnd());
	}

	IEnumerator WaitForEnd()
	{
		while(!finished_loading)
		{
			yield return null;
		}
	}

	IEnumerator Run()
	{
		while(!skip_to_end)
		{
			time += Time.deltaTime/3;
			yield return null;
		}

		finished_loading = true;
	}

	void Update()
	{
	}

	void OnGUI()
	{
		var screen = new Rect(0,0,Screen.width,Screen.height);
		GUI.DrawTexture(screen, loading_background);
			
		GUI.BeginGroup(new Rect(Screen.width - 128, Screen.height - 128, 128, 128));
		// The clock advances at a third of real time and is read at 37 frames per unit, so time
		// 0.5 gives frame 18 and cell 2: the 512-pixel sheet shifts 256 left inside the 128-pixel
		// group.
		int frame = (int)(time / (1/37f));
		int uv_frame = frame % 16;
		GUI.DrawTexture(new Rect(uv_frame % 4 * -128, uv_frame / 4 * -128, 512, 512), Hourglass);
		GUI.EndGroup();
	}
}
