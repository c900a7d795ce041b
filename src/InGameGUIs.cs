/*
 * The loaded layouts by name, behind Static.InGameGUIs. A layout in a scene enters itself when it
 * wakes; LoadLayout loads one from its bundle into a new, hidden layout container, which enters
 * itself under that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameGUIs : MonoBehaviour
{
	/// <summary>
	/// The sprite manager that loaded layouts copy for their quads.
	/// </summary>
	public SpriteManager manager_prefab;

	readonly Dictionary<string, LayoutContainer> layouts = new Dictionary<string, LayoutContainer>();

	public LayoutContainer this[string name]
	{
		get
		{
			LayoutContainer l;
			layouts.TryGetValue(name, out l);
			return l;
		}
		set
		{
			layouts[name] = value;
		}
	}

	public Coroutine LoadLayout(Target_Platform platform, string name)
	{
		var container = new GameObject(name).AddComponent<LayoutContainer>();
		container.manager_prefab = manager_prefab;
		container.Visible = false;
		return container.StartCoroutine(container.LoadFromDisk(platform, name));
	}
}
