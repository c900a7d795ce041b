/*
 * Shows the flash renderer for length seconds after each Appear, with Update hiding it again;
 * Start hides it at first.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour 
{
	[SerializeField]private GameObject flash;
	public float length = .1f;
	private float timeRemaining = 0f;
	private Renderer flashRenderer;
	
	private bool alive = false;
	
	public void Start()
	{
		flashRenderer = flash.GetComponent<Renderer>();
		flashRenderer.enabled = false;
	}
	
	public void Appear()
	{
		flashRenderer.enabled = true;
		alive = true;
		timeRemaining = length;
	}
	
	public void Disappear()
	{
		if( flashRenderer )
		{
			flashRenderer.enabled = false;
		}
		alive = false;
	}

	void Update () 
	{
		if( alive )
		{
			// The check comes before the decrement, so the flash hides on the first frame after
			// the timer drops below zero.
			if( timeRemaining < 0 )
			{
				Disappear();
			}
			timeRemaining -= Time.deltaTime;
		}
	}
}
