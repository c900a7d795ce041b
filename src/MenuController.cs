/*
 * The bar of up to four menu buttons that the end screens, the pause menu and the overworlds
 * share, behind Static.MenuController. Init puts the given buttons in their slots (position 1 to
 * 4) and animates them in. The bar's layout has the slots Button_1 to Button_4; each is a sheet
 * of the MenuButton icons in enum order, and its frame shows the slot's button (Sound shows Mute
 * while the game is muted). A tap plays tapSound, closes the bar first if the button asks for
 * that, and then calls the button's function. Taps are ignored while the bar animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuController : MonoBehaviour
{
	public class ButtonInfo
	{
		public int position;
		public MenuButton button;
		public Action<InputEvent> function;
		public bool closeBeforeAction;
	}

	public LayoutContainer bar;
	public AudioClip tapSound;

	public bool menuAnimating { get; private set; }

	const int slots = 4;
	ButtonInfo[] buttons = new ButtonInfo[slots];
	bool shown;

	void Start()
	{
		for (int i = 0; i < slots; i++)
		{
			int slot = i;
			bar[SlotId(slot)].Taps().Consume(e => Clicked(slot, e));
		}
	}

	// The buttons call the handlers of the scene that set them, so they go when another scene is loaded.
	void OnLevelWasLoaded(int level)
	{
		StopAllCoroutines();
		bar.SetEnabled(ShownIds(), false);
		buttons = new ButtonInfo[slots];
		shown = false;
		menuAnimating = false;
	}

	static string SlotId(int slot)
	{
		return "Button_" + (slot + 1);
	}

	public void Init(params ButtonInfo[] infos)
	{
		buttons = new ButtonInfo[slots];
		foreach (var info in infos)
			buttons[info.position - 1] = info;

		for (int i = 0; i < slots; i++)
		{
			if (buttons[i] == null)
				bar.SetEnabled(SlotId(i), false);
			else
				ShowIcon(i);
		}
		shown = true;
		StartCoroutine(AnimateIn());
	}

	IEnumerator AnimateIn()
	{
		menuAnimating = true;
		while (!bar.Loaded)
			yield return null;
		yield return bar.AnimateIn(ShownIds());
		menuAnimating = false;
	}

	public IEnumerator AnimateOut()
	{
		if (!shown)
			yield break;
		shown = false;
		menuAnimating = true;
		yield return bar.AnimateOut(ShownIds());
		menuAnimating = false;
	}

	string[] ShownIds()
	{
		var ids = new List<string>();
		for (int i = 0; i < slots; i++)
		{
			if (buttons[i] != null)
				ids.Add(SlotId(i));
		}
		return ids.ToArray();
	}

	void ShowIcon(int slot)
	{
		MenuButton icon = buttons[slot].button;
		if ((icon == MenuButton.Sound || icon == MenuButton.Mute) && Static.SoundMaster.Muted)
			icon = MenuButton.Mute;
		else if (icon == MenuButton.Mute)
			icon = MenuButton.Sound;
		int icons = Enum.GetValues(typeof(MenuButton)).Length;
		bar.SetFrameTime(SlotId(slot), ((int)icon + 0.5f) / icons);
	}

	void Clicked(int slot, InputEvent e)
	{
		var info = buttons[slot];
		if (info == null || menuAnimating)
			return;
		Static.SoundMaster.PlaySFX(tapSound);
		StartCoroutine(Press(slot, info, e));
	}

	IEnumerator Press(int slot, ButtonInfo info, InputEvent e)
	{
		if (info.closeBeforeAction)
			yield return StartCoroutine(AnimateOut());
		else
			yield return bar.AnimateButton(SlotId(slot));

		info.function(e);
		if (buttons[slot] == info)
			ShowIcon(slot);
	}
}
