/*
 * Drives one PageLayout on screen. The layout is loaded in Awake when assigned in the inspector,
 * or by LoadFromDisk from an asset bundle. The indexer turns shared input into filtered per-item
 * event streams. The Animate methods start blend and animate-in/out coroutines on item states.
 * Each LateUpdate advances every item state by real elapsed time, then lets the layout draw
 * through SpriteManagers that GetManager creates lazily for each texture, colour and layer.
 * Visible toggles the renderers, and JustDisabled lets exactly one more LateUpdate run after
 * hiding. OnDestroy disposes indexer subscriptions, the generated materials and the layout, but
 * only once loading has begun.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EL = System.Linq.Enumerable;
using System.Reactive;
using System.Reactive.Linq;
using UnityEngine;
using UL = UnityLinq.Unity;

public class LayoutContainer : MonoBehaviour
{
    public PageLayout layout;
    IEnumerable<Sprite> sprites;
    /// <summary>
    /// Set when Awake or LoadFromDisk starts a load; OnDestroy does no cleanup while it is false.
    /// </summary>
    bool started;

    /// <summary>
    /// Shared by all containers and created on first use; every bundle that LoadFromDisk opens is
    /// appended here.
    /// </summary>
    public static List<AssetBundle> bundles;
    /// <summary>
    /// Inspector inputs for the Toggle and Switch context-menu helpers.
    /// </summary>
    public string toggle_name;
    public PageLayout.KeyframeType type;
    public SpriteManager manager_prefab;

    /// <summary>
    /// False whenever no layout is assigned; otherwise the layout's own loaded flag.
    /// </summary>
    public bool Loaded { get { return layout && layout.Loaded; } }

    bool visible = true;

    public bool Visible
    {
        get { return visible; }
        set
        {
            // Going from shown to hidden raises JustDisabled, so LateUpdate still runs one frame
            // and draws the hidden state.
            if (visible && !value)
                JustDisabled = true;
            // Only a real change dirties states and touches renderers; assigning the same value
            // just stores it.
            if (visible != value)
            {
                DirtyAll();

                foreach (var s in spriteManagers)
                {
                    // Destroyed Unity objects compare equal to null, so they are skipped rather
                    // than dereferenced.
                    if (s == null)
                        continue;
                    s.renderer.enabled = value;
                }
            }

            visible = value;
        }
    }

    /// <summary>
    /// Cleared again by the next LateUpdate that gets past the loaded check.
    /// </summary>
    public bool JustDisabled { get; private set; }


    /// <summary>
    /// Turned off while AnimateButton runs, which blocks every indexer stream of this container.
    /// </summary>
    public bool accepts_clicks = true;

    public void DirtyAll()
    {
        if (layout)
            foreach (var data in layout)
                data.State.SetDirty();
    }

    /// <summary>
    /// Holds every subscription made through the indexer; entries are only disposed, all together,
    /// in OnDestroy.
    /// </summary>
    List<IDisposable> disposables = new List<IDisposable>();

    /// <summary>
    /// A missing key is logged and yields a stream that never emits.
    /// </summary>
    public IObservable<InputEvent> this[string key]
    {
        get
        {
            var data = layout[key];
            if (data == null)
            {
                Debug.LogError("key missing: " + key);
                return Observable.Never<InputEvent>();
            }

            // The channel is item layer plus 100 times the layout layer plus the LAYOUT offset;
            // for example, item layer 2 in layout layer 3 reads channel 302 + LAYOUT. An event
            // passes only if the item is enabled and idle, this component is enabled, visible and
            // accepting clicks, and the event lies inside the item's current rect.
            var events = Static.Input[data.layer + 100 * layout.layer + (int)InputLayer.LAYOUT] //region > layer > layout > specifc layout
                               .Select(e => new { bare = e, tagged = Tag(e, key) })
                               .Select(a => new { pair = a, data = a.tagged.GetData<PageLayout.ImageData>() })
                               .Where(a => a.data != null)
                               .Where(a => a.data.Enabled)
                               .Where(a => a.data.State.current_type == PageLayout.KeyframeType.Idle)
                               .Where(a => enabled && Visible && accepts_clicks)
                               .Where(a => a.pair.tagged.InRect(a.data.CurrentRect))
                               .Select(a => a.pair.tagged);

            // Each subscription is recorded so OnDestroy can dispose it even if the subscriber
            // never does.
            return Observable.Create<InputEvent>(o =>
            {
                var a = events.Subscribe(o);
                disposables.Add(a);
                return a;
            });
        }
    }

    /// <summary>
    /// Sets the event's data to the item for key, which the filters above read back through
    /// GetData.
    /// </summary>
    InputEvent Tag(InputEvent e, string key)
    {
        e.data = layout[key];
        return e;
    }

    void OnDisable()
    {
    }

    public void SetEnabled(string key, bool enabled)
    {
        // An empty or null key, a missing layout and an unknown key are each logged as a warning
        // and ignored.
        if(key == string.Empty || key ==null)
        {
            Debug.LogWarning("the layout key is blank or null");
            return;
        }

        if(layout== null)
        {
            Debug.LogWarning("layout is null");
            return;
        }

        if(layout[key]==null)
        {
            Debug.LogWarning("Layout does not contain the key '"+key+"'");
            return;
        }

        layout[key].Enabled = enabled;
    }

    public void SetEnabled(string[] keys, bool enabled)
    {
        // Each key goes through the single-key checks, so bad keys are warned about and skipped.
        foreach (var k in keys)
            SetEnabled(k, enabled);
    }

    public bool GetEnabled(string key)
    {
        return layout[key].Enabled;
    }

    public void SetFrameTime(string key, float t)
    {
        var state = layout[key].State;
        state.FrameTime = t;
    }
    public float GetFrameTime(string key)
    {
        var state = layout[key].State;
        return state.FrameTime;
    }

    /// <summary>
    /// Editor helper that logs each item's id with its enabled flag.
    /// </summary>
    [ContextMenu("ping all")]
    void PingAll()
    {
        foreach (var l in layout)
        {
            var name = l.item.id;

            Debug.Log(name + ": " + GetEnabled(name));
        }
    }

    void Awake()
    {
        var p = Static.PlatformMap.Current;

        // Only an inspector-assigned layout that is not yet loaded is handled; the container
        // registers under the layout's name when the GUI registry exists and starts hidden.
        if (!Loaded && layout)
        {
            if (Static.InGameGUIs)
                Static.InGameGUIs[layout.name] = this;
            Visible = false;
            
            layout.Load(this, p);
            started = true;
        }
    }

    /// <summary>
    /// Coroutine that registers under name and fetches the bundle named name, underscore and
    /// target. It then loads the bundle's Main BundleWrapper asynchronously, takes the PageLayout
    /// called name from it and loads that layout.
    /// </summary>
    public IEnumerator LoadFromDisk(Target_Platform target, string name)
    {
        Static.InGameGUIs[name] = this;
        started = true;
        string dataPath = string.Empty;

        if (Static.PlatformMap.Current == Target_Platform.android_large || Static.PlatformMap.Current == Target_Platform.android_small)
        {
            dataPath  = Application.streamingAssetsPath + "/" + name + "_" + target.ToString() + ".bundle";

            if (Application.platform == RuntimePlatform.WindowsEditor)
                dataPath = "file://" + dataPath;
        }
        else
        {
            dataPath = "file://" + Application.dataPath.Replace(" ", "%20") + "/Bundles/" + name + "_" + target.ToString() + ".bundle";
        }

        // Spaces are escaped for use as a URL.
        dataPath = dataPath.Replace(" ", "%20");

        WWW www = new WWW(dataPath);

        yield return www;

        AssetBundle bundle = www.assetBundle;
        // Only the request is disposed; the bundle lives on in the shared list.
        www.Dispose();

        var wrapper_load = bundle.LoadAsync("Main", typeof(BundleWrapper));

        yield return wrapper_load;

        var wrapper = wrapper_load.asset as BundleWrapper;

        layout = wrapper.GetItem<PageLayout>(name);

        layout.Load(wrapper);
        if(bundles == null)
        {
            bundles = new List<AssetBundle>();
        }
        bundles.Add(bundle);
    }


    [ContextMenu("toggle")]
    void Toggle()
    {
        // Flips the enabled flag of the item named by toggle_name.
        SetEnabled(toggle_name, !GetEnabled(toggle_name));
    }


    [ContextMenu("switch")]
    void Switch()
    {

        // Blends every item to the inspector-chosen type over 2 seconds, each item in its own
        // coroutine.
        foreach (var s in layout)
        {
            StartCoroutine(s.State.Blend(type, 2, true));
        }
    }

    /// <summary>
    /// Returns null after logging when id is unknown; otherwise returns the running blend.
    /// </summary>
    public Coroutine AnimateState(string id, PageLayout.KeyframeType state, float time)
    {
        var data = layout[id];
        if (data == null)
        {
            Debug.LogError(string.Format("layout object {0} was null", id));
            return null;
        }

        return StartCoroutine(data.State.Blend(state, time, true));
    }

    [ContextMenu("Invisible")]
    void VisibleOff()
    {
        Visible = false;
    }

    [ContextMenu("Visible")]
    void VisibleOn()
    {
        Visible = true;
    }

    /// <summary>
    /// Transition all named animations into named states
    /// </summary>
    public Coroutine AnimateMulti(PageLayout.KeyframeType state, float time, params string[] ids)
    {
        // Every id must exist in the layout; all blends run in parallel under one coroutine on
        // this component.
        return ids.Select(id => layout[id].State.Blend(state, time, true))
                  .RunParallel()
                  .StartCoroutine(this);
    }

    public Coroutine AnimateAuto(PageLayout.KeyframeType type, float time)
    {
        // Only items flagged auto_animate blend; the others keep their state.
        return EL.Where(layout, data => data.item.auto_animate)
                 .Select(data => data.State.Blend(type, time, true))
                 .RunParallel().StartCoroutine(this);
    }


    [ContextMenu("AutoIn")]
    public Coroutine AutoAnimateIn()
    {
        // Pairs a parallel animate-in of the auto_animate items with a StartEffect that sets
        // Visible to true.
        return EL.Where(layout, data => data.item.auto_animate)
                 .Select(data => data.State.AnimateIn())
                 .RunParallel()
                 .StartEffect(()=>Visible = true)
                 .StartCoroutine(this);
    }

    public Coroutine AutoAnimateOut()
    {
        // Counterpart of AutoAnimateIn that hides the container through EndEffect.
        return EL.Where(layout, data => data.item.auto_animate)
                 .Select(data => data.State.AnimateOut())
                 .RunParallel()
                 .EndEffect(()=>Visible = false)
                 .StartCoroutine(this);
    }

    public IEnumerator AutoAnimateInCoroutine()
    {
        // Same sequence as AutoAnimateIn, returned unstarted for the caller to run or yield on.
        return EL.Where(layout, data => data.item.auto_animate)
                 .Select(data => data.State.AnimateIn())
                 .RunParallel()
                 .StartEffect(()=>Visible = true);
    }

    public IEnumerator AutoAnimateOutCoroutine()
    {
        return EL.Where(layout, data => data.item.auto_animate)
                 .Select(data => data.State.AnimateOut())
                 .RunParallel()
                 .EndEffect(()=>Visible = false);
    }

    
    public Coroutine AnimateIn(params string[] ids)
    {
        // Besides the animations, the StartEffects enable every listed id and show the container.
        return ids.Select(id => layout[id].State.AnimateIn())
            .RunParallel()
            .StartEffect(()=>SetEnabled(ids, true))
            .StartEffect(()=>Visible = true)
            .StartCoroutine(this);
    }
    public Coroutine AnimateButton(string id)
    {
        // Clicks are refused for the whole container while the button animates, through the
        // StartEffect and EndEffect on accepts_clicks.
        return layout[id].State.AnimateButton()
            .StartEffect(() => accepts_clicks = false)
            .EndEffect(() => accepts_clicks = true)
            .StartCoroutine(this);
    }
    
    public Coroutine AnimateOut(params string[] ids)
    {
        // Disables the listed ids through EndEffect; unlike AnimateIn, it leaves Visible
        // unchanged.
        return ids.Select(id => layout[id].State.AnimateOut())
            .RunParallel()
            .EndEffect(()=>SetEnabled(ids, false))
            .StartCoroutine(this);
    }

    /// <summary>
    /// Numbers each distinct texture and colour pair from nextKey; that number keys both materials
    /// and managers.
    /// </summary>
    Dictionary<Texture2D, Dictionary<Color, int>> keys = new Dictionary<Texture2D, Dictionary<Color, int>>();

    List<SpriteManager> spriteManagers = new List<SpriteManager>();
    /// <summary>
    /// Maps material key to layer to SpriteManager.
    /// </summary>
    Dictionary<int, Dictionary<int, SpriteManager>> managers = new Dictionary<int, Dictionary<int, SpriteManager>>();
    Dictionary<int, Material> materials = new Dictionary<int, Material>();

    int nextKey;
    float last_time;

    /// <summary>
    /// Passed to DrawSprites as the manager lookup. For example, one texture drawn in red and white
    /// on layer 1 yields two keys, two materials and two managers, and drawing the red one again on
    /// layer 4 adds only a third manager.
    /// </summary>
    SpriteManager GetManager(Texture2D tex, Color c, int layer)
    {
        if (!keys.ContainsKey(tex))
            keys.Add(tex, new Dictionary<Color,int>());

        if (!keys[tex].ContainsKey(c))
            keys[tex].Add(c, nextKey++);

        int key = keys[tex][c];

        if (!materials.ContainsKey(key))
        {
            var m = new Material(manager_prefab.material);
            
            // Alpha8 textures are drawn with the text shader, tinted by the colour.
            if(tex.format == TextureFormat.Alpha8)
                m.shader = Shader.Find("GUI/Text Shader");
            
            m.mainTexture = tex;
            // Hidden, unsaved materials are not cleaned up with the scene, which is why OnDestroy
            // destroys them.
            m.hideFlags = HideFlags.HideAndDontSave;

            m.mainTexture = tex;

            m.color = c;

            materials[key] = m;
        }

        if (!managers.ContainsKey(key))
            managers[key] = new Dictionary<int, SpriteManager>();


        if (!managers[key].ContainsKey(layer))
        {
            var sm = manager_prefab.Duplicate();
            sm.GetComponent<MeshRenderer>().material = materials[key];
            sm.transform.parent = transform;
            // Depth is layout layer times 100 minus item layer; for example, layout layer 2 and
            // item layer 5 give z = 195.
            sm.transform.position = new Vector3(0,0, -layer + layout.layer * 100);
            // New managers start with the container's current visibility.
            sm.renderer.enabled = Visible;
            spriteManagers.Add(sm);
            managers[key][layer] = sm;
        }

        return managers[key][layer];
    }

    GameObject GetGameObject()
    {
        // Supplies the layout with fresh child objects parented under this container.
        return new GameObject { transform = { parent = transform } };
    }

    Target_Platform GetPlatform()
    {
        return Target_Platform.desktop;
    }

    void OnDestroy()
    {
        if (!started)
            return;

        foreach (var d in disposables)
            d.Dispose();

        foreach (var m in materials.Values)
            Destroy(m);

        if (layout)
            layout.Dispose();
    }

    void LateUpdate()
    {
        if (!Loaded)
            return;

        // Hidden containers are skipped, except for the single frame right after being hidden.
        if (!JustDisabled && !Visible)
            return;

        JustDisabled = false;

        // Real time is used, so item animation ignores the time scale; because last_time starts at
        // 0, the first step spans the whole time since startup.
        var now = Time.realtimeSinceStartup;
        var dt = now - last_time;
        last_time = now;

        if (!layout)
            return;

        for (var i = 0; i < layout.items.Count; i++)
        {
            var item = layout.items[i];

            item.state.Update(dt);
        }

        layout.DrawSprites(GetManager, GetGameObject, enabled && Visible);

        for (int i = 0; i < spriteManagers.Count; i++)
        {
            // Only managers flagged as used during this frame's draw stay rendered, and only while
            // the container is visible.
            spriteManagers[i].renderer.enabled = spriteManagers[i].used && Visible;
        }


        //reset
        for (int i = 0; i < spriteManagers.Count; i++)
        {
            spriteManagers[i].used = false;
        }
    }
}
