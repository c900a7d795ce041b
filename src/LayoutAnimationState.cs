/*
 * Blends keyframed screen rectangles for one page image. InitAnimations builds one RectAnimation
 * per keyframe type. Coroutines such as AnimateIn, AnimateOut and AnimateButton then shift the
 * types' weights with Blend and drive their times with PlayOnce. Update advances only the enabled
 * animations and writes the weighted average of all visible ones into Rect. Any change to a
 * tracked property raises Dirty, which lets the display tell when the image must be redrawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LayoutAnimationState
{
    /// <summary>
    /// The animations are indexed by the integer value of PageLayout.KeyframeType, so its Initial,
    /// Idle, ButtonPressed and Final members must map to 0 through 3.
    /// </summary>
    const int num_types = 4;

    float frame_time;
    public float FrameTime
    {
        get
        {
            return frame_time;
        }
        set
        {
            // The equality check raises Dirty only on a real change; assigning the same value
            // leaves the flag as it was.
            if (frame_time != value)
            { Dirty = true; }
            frame_time = value;
        }
    }

    Rect rect;
    public Rect Rect
    {
        get
        {
            return rect;
        }
        set
        {
            if (rect != value)
            { Dirty = true; }
            rect = value;
        }
    }

    bool enabled;
    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            if (enabled != value)
            { Dirty = true; }
            enabled = value;
        }
    }

    string override_text;
    public string OverrideText
    {
        get
        {
            return override_text;
        }
        set
        {
            if (override_text != value)
            { Dirty = true; }
            override_text = value;
        }
    }

    float textAlpha = 1f;
    public float TextAlpha
    {
        get
        {
            return textAlpha;
        }
        set
        {
            // Unlike the other setters, this one raises Dirty on every assignment, even when the
            // value is unchanged.
            textAlpha = value;
            SetDirty();
        }
    }

    /// <summary>
    /// Nothing in this class clears the flag except the Sprites setter.
    /// </summary>
    public bool Dirty
    {
        get; private set;
    }

    public void SetDirty()
    {
        Dirty = true;
    }

    /// <summary>
    /// Current keyframe type.
    /// </summary>
    public PageLayout.KeyframeType? current_type;

    Sprite[] sprites;
    public Sprite[] Sprites
    {
        get
        {
            return sprites;
        }
        set
        {
            sprites = value;
            // Assigning sprites clears Dirty, so a rect or text change made before the assignment
            // no longer shows as pending.
            Dirty = false;
        }
    }

    /// <summary>
    /// Rects for each keyframe type.
    /// </summary>
    RectAnimation[] animations = new RectAnimation[num_types];

    /// <summary>
    /// Updates animations and rects.
    /// </summary>
    /// <param name="delta_time">Time since last update.</param>
    public void Update(float delta_time)
    {
        for (int i = 0; i < num_types; i++)
        {
            var animation = animations[i];
            // Only enabled animations advance here, and a single keyframe gives a constant curve,
            // so advancing it would change nothing. Animations that Blend leaves disabled get
            // their time from PlayOnce instead.
            if (animation.enabled && animation.Length > 1)
            {
                animation.time += delta_time;
            }
        }
        // The rect is set through the Rect property, so Dirty is raised only when the blended
        // result actually moves.
        SetRect();
    }

    /// <summary>
    /// Loads rects and creates animation curves from in page data.
    /// </summary>
    public void InitAnimations(Rect screen, PageLayout.ImageData data)
    {
        for (int i = 0; i < num_types; i++)
        {
            var type = (PageLayout.KeyframeType)i;
            // Each type gets its own animation even when it has no frames. Such an empty animation
            // has Length 0, and GetRect and FadeTo skip it.
            animations[i] = GetAnimation(data, screen, data.GetRects(type));
        }

        // start in idle state if there's no animation provided for introduction and auto animation is set.
        if (animations[(int)PageLayout.KeyframeType.Initial].Length == 0
            && data.item.auto_animate)
        {
            animations[(int)PageLayout.KeyframeType.Idle].weight = 1f;
            current_type = PageLayout.KeyframeType.Idle;
        }
        else
        {
            // In this branch Initial takes full weight even if it has no frames, and the image
            // starts disabled. If Initial is empty, GetRect finds no visible weight and places the
            // image off-screen until a blend gives weight to another type.
            animations[(int)PageLayout.KeyframeType.Initial].weight = 1f;
            current_type = PageLayout.KeyframeType.Initial;
            Enabled = false;
        }
    }

    /// <summary>
    /// Helper function to create rect animation from image data.
    /// </summary>
    RectAnimation GetAnimation(PageLayout.ImageData data, Rect screen, PageLayout.RectInfo[] infos)
    {
        RectAnimation rect = new RectAnimation();
        foreach (var info in infos)
        {
            // Keyframe times come straight from the page data, so the last keyframe_time becomes
            // this animation's Duration.
            rect.AddFrame(data.DisplayRect(info, screen), info.keyframe_time);
        }

        // The item's wrap mode applies to every type alike and sets both the pre- and post-wrap of
        // all four curves.
        rect.WrapMode = data.item.wrap_mode;

        return rect;
    }
    
    /// <summary>
    /// Returns true if there are frames in animation.
    /// </summary>
    public bool HasAnimation(PageLayout.KeyframeType type)
    {
        return animations[(int)type].Length > 0;
    }

    /// <summary>
    /// Sets animation weight.
    /// </summary>
    public void SetWeight(PageLayout.KeyframeType type, float value)
    {
        animations[(int)type].weight = value;
    }

    /// <summary>
    /// Gets animation weight.
    /// </summary>
    public float GetWeight(PageLayout.KeyframeType type)
    {
        return animations[(int)type].weight;
    }

    /// <summary>
    /// Sets animation time.
    /// </summary>
    public void SetTime(PageLayout.KeyframeType type, float value)
    {
        animations[(int)type].time = value;
    }

    /// <summary>
    /// Gets animation time.
    /// </summary>
    public float GetTime(PageLayout.KeyframeType type)
    {
        return animations[(int)type].time;
    }

    /// <summary>
    /// Activates rect animation and fades out the others.
    /// </summary>
    public void MoveToState(PageLayout.KeyframeType type)
    {
        // goal is to always have a visible state
        for (int i = 0; i < num_types; i++)
        {
            var typei = (PageLayout.KeyframeType)i;
            // Unlike Blend, this snaps the state at once: every time goes back to zero, and the
            // enabled flags and current_type are left unchanged.
            animations[i].time = 0f;
            animations[i].weight = typei == type ? 1 : 0;
        }
    }

    /// <summary>
    /// Performs a single update of the specified rect animation.
    /// </summary>
    /// <param name="type">Animation type.</param>
    public IEnumerator PlayOnce(PageLayout.KeyframeType type)
    {
        var animation = animations[(int)type];
        // Real time is used, so playback ignores Time.timeScale and the frame delta passed to
        // Update.
        float start = Time.realtimeSinceStartup;
        float end = start + animation.Duration;
        while (Time.realtimeSinceStartup < end)
        {
            float t = Time.realtimeSinceStartup - start;
            animation.time = t;
            yield return null;
        }
        // The loop ends on the first frame past the end, so time is pinned to Duration to land
        // exactly on the last keyframe. A Duration of 0 skips the loop altogether.
        animation.time = animation.Duration;
    }

    /// <summary>
    /// Animation playback for intro animation.
    /// </summary>
    public IEnumerator AnimateIn()
    {
        if (HasAnimation(PageLayout.KeyframeType.Initial))
        {
            // The intro stays disabled, so Update does not advance its time while PlayOnce is
            // driving it.
            var blend = Blend(PageLayout.KeyframeType.Initial, 0f, false);
            while (blend.MoveNext()) { yield return blend.Current; }
            var play = PlayOnce(PageLayout.KeyframeType.Initial);
            while (play.MoveNext()) { yield return play.Current; }
            // Idle is enabled after this 0.1 second fade, so Update then advances it under the
            // curves' wrap mode.
            blend = Blend(PageLayout.KeyframeType.Idle, 0.1f);
            while (blend.MoveNext()) { yield return blend.Current; }
        }
        else
        {
            // if there's no intro, fade into idle state
            var blend = Blend(PageLayout.KeyframeType.Idle, 0);
            while (blend.MoveNext()) { yield return blend.Current; }
        }
    }

    /// <summary>
    /// Animation playback for outro animation.
    /// </summary>
    public IEnumerator AnimateOut()
    {
        if (HasAnimation(PageLayout.KeyframeType.Final))
        {
            // The outro is never re-enabled, so once PlayOnce finishes, the image holds the last
            // Final keyframe.
            var blend = Blend(PageLayout.KeyframeType.Final, 0.1f, false);
            while (blend.MoveNext()) { yield return blend.Current; }
            var play = PlayOnce(PageLayout.KeyframeType.Final);
            while (play.MoveNext()) { yield return play.Current; }
        }
        else
        {
            // switch straight to the final state
            var blend = Blend(PageLayout.KeyframeType.Final, 0, false);
            // Final has no frames in this branch, so FadeTo leaves its weight alone while the
            // others drop to zero. GetRect then finds no visible weight and moves the image
            // off-screen.
            while (blend.MoveNext()) { yield return blend.Current; }
        }
    }

    /// <summary>
    /// Animation playback for button press animation.
    /// </summary>
    public IEnumerator AnimateButton()
    {
        // Without button frames this coroutine does nothing and ends at once.
        if (HasAnimation(PageLayout.KeyframeType.ButtonPressed))
        {
            var blend = Blend(PageLayout.KeyframeType.ButtonPressed, 0.1f, false);
            while (blend.MoveNext()) { yield return blend.Current; }
            var play = PlayOnce(PageLayout.KeyframeType.ButtonPressed);
            while (play.MoveNext()) { yield return play.Current; }
            blend = Blend(PageLayout.KeyframeType.Idle, 0.1f);
            while (blend.MoveNext()) { yield return blend.Current; }
        }
    }

    /// <summary>
    /// Fades keyframe weight from current value to target value in the specified duration.
    /// </summary>
    public IEnumerator FadeTo(PageLayout.KeyframeType type, float target, float time)
    {
        var animation = animations[(int)type];
        // An animation with no frames keeps its weight untouched, so fades never change the weight
        // of an empty type.
        if (animation.Length == 0) { yield break; }
        
        float start = animation.weight;

        // Progress t runs from 0 to 1 at 1/time per second. For time 0.1 and 16 ms frames, t grows
        // by 0.16 per frame, so the fade lasts about seven frames. With time 0 the weight jumps
        // straight to the target.
        if (time != 0)
        {
            float ratio = 1f / time;

            float t = 0;
            float last = Time.realtimeSinceStartup;
            while (t < 1f)
            {
                float current_time = Time.realtimeSinceStartup;
                float delta = current_time - last;
                last = current_time;
                // The weight is set before t advances, so the first frame keeps the start weight,
                // and SmoothStep eases the change at both ends.
                animation.weight = Mathf.SmoothStep(start, target, t);
                t += delta * ratio;
                yield return null;
            }
        }

        // This snaps the weight to the exact target after the loop, because t usually overshoots
        // 1.
        animation.weight = target;
    }

    /// <summary>
    /// Fades keyframe weight to 1.
    /// </summary>
    public IEnumerator FadeIn(PageLayout.KeyframeType type, float time)
    {
        return FadeTo(type, 1f, time);
    }

    /// <summary>
    /// Fades the keyframe weight to 0.
    /// </summary>
    public IEnumerator FadeOut(PageLayout.KeyframeType type, float time)
    {
        return FadeTo(type, 0f, time);
    }

    /// <summary>
    /// Fades target keyframe weight to to 1, and fades the others to 0.
    /// </summary>
    /// <param name="type">Target keyframe type.</param>
    /// <param name="time">Blend time.</param>
    /// <param name="enable">Set target rect active after fade?</param>
    public IEnumerator Blend(PageLayout.KeyframeType type, float time, bool enable = true)
    {
        // current_type stays null while a blend is running, unless the target already has full
        // weight.
        current_type = null;
        // create enumerators to animate blending
        var enumerators = new IEnumerator[num_types];
        for (int i = 0; i < num_types; i++)
        {
            var typei = (PageLayout.KeyframeType)i;
            // Every animation is disabled so Update cannot advance any time during the fade. Only
            // the target's time is reset; the others keep their times.
            animations[i].enabled = false;
            if (typei == type)
            {
                enumerators[i] = FadeIn(typei, time);
                animations[i].time = 0;
                // The tolerance of 0.01 treats a weight such as 0.995 as already fully visible.
                if (UnityExtentions.Approximately(animations[i].weight, 1f, 0.01f))
                {
                    current_type = typei;
                }
            }
            else
            {
                enumerators[i] = FadeOut(typei, time);
            }
        }

        // The four fades are combined into one enumerator, and its items are passed on to the
        // caller's coroutine.
        var fade_enumerator = CoroutineExts.RunParallel(enumerators);
        while (fade_enumerator.MoveNext())
        {
            yield return fade_enumerator.Current;
        }
        // The target is re-enabled only after every fade has finished, and only if enable is true.
        animations[(int)type].enabled = enable;
        current_type = type;
    }

    /// <summary>
    /// Gets interpolated rect for current frame.
    /// </summary>
    public Rect GetRect()
    {
        float total_weight = 0;
        var rect = new Rect();
        for (int i = 0; i < num_types; i++)
        {
            var animation = animations[i];
            // Types with no frames or nearly zero weight add nothing, so they do not dilute the
            // average.
            if (animation.Length == 0
               || animation.weight < 0.0001f)
            { continue; }

            // Value is already multiplied by the weight, so these sums are weighted sums.
            var temp = animation.Value();
            rect.x += temp.x;
            rect.y += temp.y;
            rect.width += temp.width;
            rect.height += temp.height;
            total_weight += animation.weight;
        }

        if (total_weight > 0)
        {
            // Dividing by the total weight gives a weighted average even when the weights do not
            // sum to 1. For example, weights of 0.2 and 0.2 with x of 100 and 300 give (20 + 60) /
            // 0.4 = 200.
            float total_inverse = 1f / total_weight;
            rect.x *= total_inverse;
            rect.y *= total_inverse;
            rect.width *= total_inverse;
            rect.height *= total_inverse;
        }
        else
        {
            // With no visible weight, the rect is placed at (-1000, -1000) with zero size, which
            // moves it off-screen.
            rect.x = rect.y = -1000;
        }
        return rect;
    }

    /// <summary>
    /// Sets the current rect to the interpolated rect for current frame.
    /// </summary>
    public void SetRect()
    {
        // The change is routed through the property so that Dirty is raised.
        Rect = GetRect();
    }
}

/// <summary>
/// Holds one keyframed rectangle as four curves for x, y, width and height. It also carries a
/// weight and time that its owner changes directly.
/// </summary>
public class RectAnimation
{
    AnimationCurve[] curves;
    public float weight, time;
    public bool enabled;
	/// <summary>
	/// Length mirrors the x curve's key count. All four curves get keys at the same times, so the
	/// counts match.
	/// </summary>
	public int Length;

    public RectAnimation()
    {
        curves = new AnimationCurve[4];
        for (int i = 0; i < 4; i++)
        {
            curves[i] = new AnimationCurve();
        }
    }

    public float Duration
    {
        get
        {
            // The AnimationCurve keys are sorted by time, so the last key of the x curve marks the
            // end. An empty animation reports 0.
            return Length == 0
                ? 0
                : curves[0].keys[curves[0].keys.Length - 1].time;
        }
    }

    public void AddFrame(Rect position, Rect inTangent, Rect outTangent, float t)
    {
        curves[0].AddKey(new Keyframe(t,
            position.x, inTangent.x, outTangent.x));
        curves[1].AddKey(new Keyframe(t,
            position.y, inTangent.y, outTangent.y));
        curves[2].AddKey(new Keyframe(t,
            position.width, inTangent.width, outTangent.width));
        curves[3].AddKey(new Keyframe(t,
            position.height, inTangent.height, outTangent.height));
        // AnimationCurve.AddKey does not add a second key at a time that already has one, so
        // Length does not grow for a duplicate time.
        Length = curves[0].length;
    }

    public void AddFrame(Rect position, float t)
    {
        curves[0].AddKey(t, position.x);
        curves[1].AddKey(t, position.y);
        curves[2].AddKey(t, position.width);
        curves[3].AddKey(t, position.height);
        Length = curves[0].length;
    }

    public WrapMode WrapMode
    {
        get
        {
            // The x curve's post-wrap mode stands for all four curves, since the setter always
            // sets them together.
            return curves[0].postWrapMode;
        }

        set
        {
            foreach (var curve in curves)
            {
                curve.postWrapMode = value;
                curve.preWrapMode = value;
            }
        }
    }

    /// <summary>
    /// Returns the unweighted rectangle at any time, independent of this animation's own time and
    /// weight.
    /// </summary>
    public Rect Evaluate(float t)
    {
        return new Rect
        {
            x = curves[0].Evaluate(t),
            y = curves[1].Evaluate(t),
            width = curves[2].Evaluate(t),
            height = curves[3].Evaluate(t)
        };
    }

    /// <summary>
    /// Evaluates the curves at the stored time and multiplies every component by the weight, so
    /// GetRect can sum the results and divide by the total weight.
    /// </summary>
    public Rect Value()
    {
        return new Rect(
            curves[0].Evaluate(time) * weight,
            curves[1].Evaluate(time) * weight,
            curves[2].Evaluate(time) * weight,
            curves[3].Evaluate(time) * weight
        );
    }
}
