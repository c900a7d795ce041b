/*
 * The global list of clip names for each animation role (Static.AnimationTypes). A model's clips
 * are named by their artists, so each role lists the names that may stand for it;
 * AnimationAccessor.GetAnimationClipsForNames picks the model's clips that match.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationTypes : MonoBehaviour
{
	public List<string> attack = new List<string>();
	public List<string> attackWindow = new List<string>();
	public List<string> specialAttack = new List<string>();
	public List<string> poundAttack = new List<string>();
	public List<string> walk = new List<string>();
	public List<string> run = new List<string>();
	public List<string> idle = new List<string>();
	public List<string> hit = new List<string>();
	public List<string> specialHit = new List<string>();
	public List<string> death = new List<string>();
	public List<string> windowClimb = new List<string>();
}
