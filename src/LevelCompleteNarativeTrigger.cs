/*
 * Plays the named narrative after a level, then shows the story arrows and the menu button once it
 * ends.
 */
using UnityEngine;
using System.Collections;

public class LevelCompleteNarativeTrigger : Trigger
{

	public string narrativeName;


    public override IEnumerator Fire()
    {
        yield return StartCoroutine(Static.NarrativeRunner.Play(narrativeName));
        Static.StoryManager.ShowArrows();
        Static.Events.ShowMenuButton(this);
        yield break;
    }
}
