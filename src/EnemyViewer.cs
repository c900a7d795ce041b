/*
 * The new-enemy popup. ZombieNearNotifier calls StartAnimating for every zombie near the house,
 * every frame; each archetype that has a popup is presented once per level, one after another:
 * its preview (previewFX, placed at this object, playing previewClipName) and a box with its icon,
 * name and description, for showTime seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyViewer : MonoBehaviour
{
	public float showTime = 4f;

	HashSet<SpawnType> presented = new HashSet<SpawnType>();
	Queue<SpawnType> waiting = new Queue<SpawnType>();
	SpawnType showing;
	bool running;

	public void StartAnimating(SpawnType type)
	{
		if (!type.hasPopUp || !presented.Add(type))
			return;

		waiting.Enqueue(type);
		if (!running)
			StartCoroutine(PresentAll());
	}

	IEnumerator PresentAll()
	{
		running = true;
		while (waiting.Count > 0)
		{
			showing = waiting.Dequeue();

			GameObject preview = null;
			if (showing.previewFX)
			{
				preview = showing.previewFX.Duplicate(transform);
				preview.transform.parent = transform;
				Animation anim = preview.GetComponentInChildren<Animation>();
				if (anim && anim[showing.previewClipName] != null)
				{
					anim[showing.previewClipName].wrapMode = WrapMode.Loop;
					anim.Play(showing.previewClipName);
				}
			}

			yield return new WaitForSeconds(showTime);

			if (preview)
				Destroy(preview);
		}
		showing = null;
		running = false;
	}

	void OnGUI()
	{
		if (!showing)
			return;

		Rect box = new Rect(Screen.width * 0.25f, Screen.height * 0.05f, Screen.width * 0.5f, Screen.height * 0.25f);
		float inner = box.height - 35;
		GUI.Box(box, showing.enemyName);
		if (showing.popup_icon)
			GUI.DrawTexture(new Rect(box.x + 10, box.y + 25, inner, inner), showing.popup_icon);
		GUI.Label(new Rect(box.x + inner + 20, box.y + 25, box.width - inner - 30, inner), showing.description);
	}
}
