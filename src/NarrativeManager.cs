/*
 * Plays the current night's narrative for a trigger through ComicRunner when its state is entered,
 * then leaves that state whether or not a narrative ran. The names of played narratives are kept
 * as keys of a JSON table in the NarrativesPlayed preference. Start creates that table empty if it
 * is absent, and a name already in the table is skipped.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[RequireComponent(typeof(ComicRunner))]
public class NarrativeManager : MonoBehaviour
{
	public static ComicData.Panel[] CurrentNarratives;
	public NarrativeTrigger thisTrigger;

	StateMachineState narrativeState;
	ComicRunner runner;

	static string narrativeKey = "NarrativesPlayed";

	public Coroutine RunNarrative(NarrativeTrigger trigger)
	{
		// The first existing narrative with this trigger is used; if none is found, null is
		// passed, and Run treats that as nothing to play.
		NarrativeData found_narrative = Static.CurrentLevel.Night.narratives.FirstOrDefault(n => n && n.trigger == trigger);
		return StartCoroutine(Run(found_narrative));
	}

	IEnumerator Run(NarrativeData data)
	{
		if(data != null)
		{
			Debug.Log("Narrative found: " + data.name);
		}

		if(data == null || CheckIfNarrativeAlreadyPlayedAndUpdateDict(data))
		{
			yield return null;
			Debug.Log("No Narrative for this Level or it has already played");
			narrativeState.SwitchFrom();
			yield break;
		}
		
		yield return runner.Run(data);

		narrativeState.SwitchFrom();
	}
	
	bool CheckIfNarrativeAlreadyPlayedAndUpdateDict(NarrativeData data)
	{
		bool alreadyPlayed = false;

		string jsonString = PlayerPrefs.GetString(narrativeKey);
		// When nothing is stored, the check is skipped and the narrative counts as not played,
		// without its name being recorded; otherwise a new name is added and saved, so the next
		// call counts it as played.
		if(jsonString != string.Empty)
		{
			Hashtable json = (Hashtable)JSON.JsonDecode(jsonString);

			if(!json.ContainsKey(data.name))
			{
				json.Add(data.name, string.Empty);
				PlayerPrefs.SetString(narrativeKey, JSON.JsonEncode(json));
				PlayerPrefs.Save();

			} else {
				alreadyPlayed = true;
			}
		}

		return alreadyPlayed;
	}

	void SetupNarrativesDictionary()
	{
		if(!PlayerPrefs.HasKey(narrativeKey))
		{
			Hashtable narrativesCheck = new Hashtable();
			PlayerPrefs.SetString(narrativeKey, JSON.JsonEncode(narrativesCheck));
		}
		PlayerPrefs.Save();
	}
	
	void Awake()
	{
		Static.NarrativeManager = this;
	}

	void Start()
	{
		narrativeState = GetComponent<StateMachineState>();
		runner = GetComponent<ComicRunner>();
		narrativeState.Enter += Enter;
		narrativeState.Exit += Exit;
		SetupNarrativesDictionary();
	}


	IEnumerator RunNarrative()
	{
		yield return RunNarrative(thisTrigger);
	}

	void Enter()
	{
		Debug.Log("Running narrative "  + thisTrigger);
		StartCoroutine(RunNarrative());
	}

	void Exit()
	{
	}
}
