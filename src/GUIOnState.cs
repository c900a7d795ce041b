/*
 * Shows a named in-game GUI while its sibling state is active and hides it on exit. Start may
 * build a map from layout item id to sound clip out of audioInput. On entry, unless the GUI was
 * just disabled, each auto-animating item animates in, and its clip, if it has one, plays after
 * that item's animation finishes. With no sounds, the container animates itself in. Visible is set
 * true in every case.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class GUIOnState : MonoBehaviour {
	public string gui_name;
    public Dictionary<string, AudioClip> soundEffects;
    public SoundStringList audioInput;

    void Start() {
        StateMachineState state = GetComponent<StateMachineState>();
        state.Enter += Enter;
        state.Exit += Exit;

        if (audioInput != null)
        {
            soundEffects = new Dictionary<string, AudioClip>();
            foreach (StringSoundPair pair in audioInput.layoutSounds)
                soundEffects[pair.layoutClipName] = pair.soundEffect;
        }
	}

    public IEnumerator PlaySoundOnAnimation(IEnumerator coroutine, AudioClip c, LayoutContainer l)
    {
        var routine = coroutine.StartEffect(() => l.Visible = true);
        yield return StartCoroutine(routine);

        // The sound waits until the item's animation coroutine completes.
        if (c != null)
        {
            Static.SoundMaster.PlaySFX(c);
        }
    }

	public virtual void Enter() {
		LayoutContainer gui = Static.InGameGUIs[gui_name];

        // JustDisabled only skips the animation; the GUI is still made visible below.
        if (!gui.JustDisabled)
        {
            if (soundEffects != null && soundEffects.Count > 0)
            {
                var animatingLayouts = gui.layout.Where(layouts => layouts.item.auto_animate);
                foreach (var animatingLayoutData in animatingLayouts)
                {
                    // Items without a mapped clip still animate, just silently.
                    var clip = soundEffects.ContainsKey(animatingLayoutData.item.id) ? soundEffects[animatingLayoutData.item.id] : null;
                    StartCoroutine(PlaySoundOnAnimation(animatingLayoutData.State.AnimateIn(), clip, gui));
                }
                
            }
            else
            {
                gui.AutoAnimateIn();
            }
                
        }

        gui.Visible = true;
	}
    void Exit()
    {
        LayoutContainer gui = Static.InGameGUIs[gui_name];
        gui.Visible = false;
    }
}
