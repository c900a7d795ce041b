/*
 * Holds a serialized screen layout of image items, each with per-platform lists of keyframe
 * rectangles, and wraps each item in ImageData for a chosen platform. Enumerating the layout
 * yields a fresh ImageData per item, sorted by layer. The string and int indexers, Load and
 * Dispose all go through that enumeration. LoadRoutine fetches an asset bundle named after the
 * layout and target platform. Load then initialises each item's animation state and hands the
 * bundle's BundleWrapper to every drawable, and DrawSprites gives each drawable a sprite-manager
 * callback whose layer is offset by the item's layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class PageLayout : ScriptableObject, IDisposable, IEnumerable<PageLayout.ImageData>
{
    /// <summary>
    /// Items in authoring order; enumeration reorders them by layer.
    /// </summary>
    public List<PageLayout.ImageItem> items = new List<PageLayout.ImageItem>();

    /// <summary>
    /// Platform used when the layout is enumerated and by both indexers.
    /// </summary>
    public Target_Platform platform;
    public int layer;

    /// <summary>
    /// Not serialized, so a freshly deserialized asset starts as not loaded.
    /// </summary>
    [NonSerialized]
    bool loaded = false;

    /// <summary>
    /// One keyframe rectangle of an item, stored in layout units and converted to pixels or screen
    /// space by ImageData.
    /// </summary>
    [Serializable]
    public class RectInfo
    {
        public Rect rect;
        public bool anchored;
        public TextAnchor anchor;
        public float keyframe_time = 0;
        public bool visible = true;
        public KeyframeType keyframe_type = KeyframeType.Idle;

        /// <summary>
        /// Every field is a value type, so the member-wise copy is fully independent of the source.
        /// </summary>
        public RectInfo Clone()
        {
            return this.MemberwiseClone() as RectInfo;
        }
    }

    /// <summary>
    /// Rects for one platform; the first list in an ImageItem serves as the default for platforms
    /// that have no list of their own.
    /// </summary>
    [Serializable]
    public class RectList
    {
        public Target_Platform platform;
        public List<PageLayout.RectInfo> rects = new List<PageLayout.RectInfo>();
    }

    public enum KeyframeType
    {
        Initial,
        Final,
        Idle,
        ButtonPressed,
    }

    /// <summary>
    /// Serialized description of one image: its drawable, layer and keyframe rectangles.
    /// </summary>
    [Serializable]
    public class ImageItem
    {
        public string id;

        public int layer;

        public DrawableObject drawable;

        /// <summary>
        /// Runtime-only animation state, created lazily by ImageData.State and null again whenever
        /// the asset is deserialized.
        /// </summary>
        [NonSerialized]
        public LayoutAnimationState state;

        public bool visible = true;
        public bool auto_animate = true;

        /// <summary>
        /// The per-index setters in ImageData write the same index in every list, so all lists must
        /// keep the same length.
        /// </summary>
        public List<PageLayout.RectList> rect_lists = new List<PageLayout.RectList>();
        public WrapMode wrap_mode = WrapMode.Once;
        public float animation_speed
        {
            get
            {
                return 1f;
            }
        }
    }

    /// <summary>
    /// View of an ImageItem for one platform; beyond the platform and its pixel scale it stores
    /// nothing, so many instances can wrap the same item.
    /// </summary>
    public class ImageData
    {
        public ImageItem item;
        public Target_Platform platform;
        public Rect scale;

        public bool visible { get { return item.visible; } set { item.visible = value; } }

        public override bool Equals(object obj)
        {
            // Delegates to operator ==, which compares the wrapped item by reference and the
            // platform.
            return obj is ImageData && (ImageData)obj == this;
        }
        public override int GetHashCode()
        {
            // Hashes only the item; wrappers that are equal under == share an item, so they also
            // share a hash.
            return item.GetHashCode();
        }
        public bool GetVisible(int i)
        {
            // Reads the default list, while SetVisible writes the flag into every platform's list.
            return item.rect_lists[0].rects[i].visible;
        }
        public void SetVisible(int i, bool value)
        {
            foreach (var l in item.rect_lists)
            {
                l.rects[i].visible = value;
            }
        }
        public float GetKeyframeTime(int i)
        {
            return item.rect_lists[0].rects[i].keyframe_time;
        }
        public void SetKeyframeTime(int i, float value)
        {
            foreach (var l in item.rect_lists)
            {
                l.rects[i].keyframe_time = value;
            }
        }
        public bool UseDefault
        {
            get
            {
                // True when the item has no rect list for this platform, so reads fall back to the
                // first list.
                return !item.rect_lists.Any(x => x.platform == platform);
            }
            set
            {
                // Returning early avoids adding a duplicate override list.
                if (value == UseDefault)
                    return;

                if (value)
                {
                    // Dropping the override makes reads fall back to the first list again.
                    item.rect_lists.RemoveAll(x => x.platform == platform);
                }
                else
                {
                    // The new override starts as a clone of the default rects, so later edits
                    // leave the default untouched.
                    item.rect_lists.Add(new RectList() { platform = platform, rects = item.rect_lists[0].rects.Select(x => x.Clone()).ToList() });
                }
            }
        }
        public string id { get { return item.id ?? string.Empty; } set { item.id = value; } }
        public DrawableObject drawable
        {
            get
            {
                return item.drawable;
            }
            set
            {
                item.drawable = value;
            }
        }
        public int layer { get { return item.layer; } set { item.layer = value; } }

        public int Count
        {
            get
            {
                // Counts the platform's own list if present, otherwise the first list.
                var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
                var list = r != null ?
                    r.rects : item.rect_lists[0] != null ?
                              item.rect_lists[0].rects : new List<RectInfo>();

                return list.Count;
            }
        }
        public Rect this[int i]
        {
            get
            {
                return this[i, true];
            }
            set
            {
                this[i, true] = value;
            }
        }
        /// <summary>
        /// With pixels true the rect is transformed by this platform's scale on read and inversely
        /// on write; with false it is read or stored in layout units.
        /// </summary>
        public Rect this[int i, bool pixels]
        {
            get
            {
                var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
                var list = r != null ?
                        r.rects : item.rect_lists[0] != null ?
                                  item.rect_lists[0].rects : new List<RectInfo>();
                if (pixels)
                    return list[i].rect.TransformBy(scale, false);
                else
                    return list[i].rect;
            }
            set
            {
                // Skipping unchanged values keeps a no-op assignment from creating a platform
                // override.
                if (value == this[i, pixels])
                    return;

                RectList l = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);

                // Copy-on-write: the first positional edit for a platform clones the default list
                // into a new override, so only this platform changes.
                if(l == null)
                {
                    l = new RectList() { platform = this.platform, rects = item.rect_lists[0].rects.Select(x => x.Clone()).ToList() };
                    item.rect_lists.Add(l);
                }

                var list = l.rects;

                if (pixels)
                    list[i].rect = value.InverseTransformBy(scale, false);
                else
                    list[i].rect = value;
            }
        }

        public Rect DisplayRect(int i, Rect screen)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();

            var info = list[i];
            return DisplayRect(info, screen);
        }

        /// <summary>
        /// Transforms the keyframe rect by the screen rect, then translates it by the screen's
        /// anchor point minus the rect's anchor offset from its own corner.
        /// </summary>
        public Rect DisplayRect(RectInfo r, Rect screen)
        {
            var rect = r.rect.TransformBy(screen, false);
            var screen_pos = screen.GetPosition(r.anchor);
            var rect_pos = rect.GetPosition(r.anchor) - rect.Corner(0,0);
            var rect_offset = screen_pos - rect_pos;

            // Anchored rects take their corner from the platform scale instead of the screen
            // before the same translation is applied.
            if (r.anchored)
            {
                var corner = r.rect.TransformBy(scale, false).Corner(0, 0);
                rect.x = corner.x;
                rect.y = corner.y;
            }


            return rect.Translate(rect_offset);
        }

        public Rect[] DisplayRects(Rect screen)
        {
            // One result per rect index in this platform's effective list.
            Rect[] ret = new Rect[Count];
            for (int i = 0; i < Count; ++i)
            {
                ret[i] = DisplayRect(i, screen);
            }
            return ret;
        }
        public Rect[] DisplayRects(Rect screen, KeyframeType type)
        {
            // Only rects of the given keyframe type, in list order.
            var rects = GetRects(type);
            Rect[] ret = new Rect[rects.Length];
            for (int i = 0, c = rects.Length; i < c; ++i)
            {
                ret[i] = DisplayRect(rects[i], screen);
            }
            return ret;
        }
        public Rect LerpDisplayRect(float t, Rect screen)
        {
            // Interpolates across all display rects of this item; the meaning of t is set by
            // RectMath.Lerp.
            return RectMath.Lerp(t, DisplayRects(screen));
        }

        public Rect CurrentRect
        {
            get
            {
                return State.Rect;
            }
            set
            {
                State.Rect = value;
            }
        }
        public LayoutAnimationState State
        {
            get
            {
                // Created on first access because ImageItem.state is not serialized.
                if (item.state == null)
                    item.state = new LayoutAnimationState();

                return item.state;
            }
            set
            {
                item.state = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return this.State.Enabled;
            }
            set
            {
                this.State.Enabled = value;
            }
        }

        /// <summary>
        /// Prefers Initial keyframes, then Idle; an item with only Final and ButtonPressed rects
        /// yields an empty Rect.
        /// </summary>
        public Rect FirstRect(Rect screen)
        {
            var list = DisplayRects(screen, KeyframeType.Initial);
            if (list.Length == 0)
                list = DisplayRects(screen, KeyframeType.Idle);

            if (list.Length == 0)
                return new Rect();

            return list[0];
        }

        public RectInfo[] GetRects(KeyframeType type)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();
            return list.Where(info => info.keyframe_type == type).ToArray();
        }

        public RectInfo GetRect(int i)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();
            return list[i];
        }

        // Per-display rect getters/setters
        public bool GetAnchored(int i)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();
            return list[i].anchored;
        }
        /// <summary>
        /// Anchoring, like anchor, keyframe type, visibility and time, is written to all platform
        /// lists, whereas the rect itself can be overridden per platform.
        /// </summary>
        public void SetAnchored(int i, bool value)
        {
            foreach (var l in item.rect_lists)
            {
                l.rects[i].anchored = value;
            }
        }
        public void SetKeyframeType(int i, KeyframeType type)
        {
            foreach (var l in item.rect_lists)
            {
                l.rects[i].keyframe_type = type;
            }
        }
        public TextAnchor GetAnchor(int i)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();
            return list[i].anchor;
        }
        public KeyframeType GetKeyframeType(int i)
        {
            var r = item.rect_lists.Where(x => x.platform == platform).FirstOrDefault(x => true);
            var list = r != null ?
                r.rects : item.rect_lists[0] != null ?
                          item.rect_lists[0].rects : new List<RectInfo>();
            return list[i].keyframe_type;
        }
        public void SetAnchor(int i, TextAnchor anchor)
        {
            foreach (var l in item.rect_lists)
            {
                l.rects[i].anchor = anchor;
            }
        }

        /// <summary>
        /// Equality is by wrapped item reference and platform, so wrappers from separate
        /// enumerations compare equal.
        /// </summary>
        public static bool operator ==(ImageData a, ImageData b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.item == b.item && a.platform == b.platform;
        }

        public static bool operator !=(ImageData a, ImageData b)
        {
            return !(a == b);
        }
    }

    /// <summary>
    /// Items are drawn in list order, each skipped when it has no drawable. Each item's layer is
    /// folded into the sprite layer as layer + item layer * 10, so an item on layer 2 drawing on
    /// sprite layer 3 uses 23.
    /// </summary>
    public void DrawSprites(Func<Texture2D, Color, int, SpriteManager> manager, Func<GameObject> gos, bool enabled)
    {
        int item_layer = 0;
        // The lambda reads item_layer when it is called, so it matches the current item only while
        // that item's Sprites call is running.
        Func<Texture2D, Color, int, SpriteManager> func = ((tex, color, layer) =>
        {
            return manager(tex, color, layer + item_layer*10);
        });
        for (int i = 0, c = items.Count; i < c; ++i)
        {
            var item = items[i];
            item_layer = item.layer;
            // Unity's overloaded bool test skips both null and destroyed drawables.
            if (!item.drawable)
                continue;

            // item.state may still be null here if neither Load nor State has run for this item.
            item.drawable.Sprites(func, gos, item.state, enabled);
        }
    }

    /// <summary>
    /// Runs LoadRoutine on the caller's MonoBehaviour; the returned Coroutine can be yielded to
    /// wait for completion.
    /// </summary>
    public Coroutine Load(MonoBehaviour loader, Target_Platform platform)
    {
        return loader.StartCoroutine(LoadRoutine(loader, platform));
    }

    public IEnumerator LoadRoutine(MonoBehaviour loader, Target_Platform target)
    {
        Debug.Log("starting load: " + this.name + "_" + target.ToString());

        // Cleared first so Loaded reads false until Load finishes.
        Loaded = false;

        WWW www;
		// The bundle file is name_target.bundle; on Android it is read from inside the APK through
		// a jar URL, elsewhere from a folder under the data path with spaces escaped for the file
		// URL.
		if (Application.platform == RuntimePlatform.Android)
        {
            www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + this.name + "_" + target.ToString() + ".bundle");
        }
		else if (Static.PlatformMap.Current == Target_Platform.desktop)
        {
            www = new WWW("file://" + Application.dataPath.Replace(" ","%20") + "/AndroidEditor/Bundles/" + this.name + "_" + target.ToString() + ".bundle");
        }
		else
        {
            www = new WWW("file://" + Application.dataPath.Replace(" ","%20") + "/Bundles/" + this.name + "_" + target.ToString() + ".bundle");
        }
        

        yield return www;

        var bundle = www.assetBundle;

        www.Dispose();

        // Waits for unused assets to be released before loading from the new bundle.
        var unload = Resources.UnloadUnusedAssets();

        yield return unload;

        // The bundle's entry point is an asset named Main of type BundleWrapper.
        var wrap_load = bundle.LoadAsync("Main", typeof(BundleWrapper));
        yield return wrap_load;

        var wrapper = wrap_load.asset as BundleWrapper;

        Load(wrapper);
        if (bundles == null)
        {
            bundles = new List<AssetBundle>();
        }
        // Bundles are kept in a static list shared by all layouts.
        bundles.Add(bundle);

        // Unload(false) releases the bundle's file data but keeps assets already loaded from it,
        // such as the wrapper.
        bundle.Unload(false);

    }

    public static List<AssetBundle> bundles;

    public void Load(BundleWrapper wrapper)
    {
        // Animations are initialised against the full screen in pixels.
        var r = new Rect(0, 0, Screen.width, Screen.height);

        Debug.Log("Starting Loading... "+this.name);

        int id = 0;
        // Each pass over this layout yields new wrappers over the same items, so state set here
        // persists on the items themselves.
        foreach (var i in this)
        {
            if (this.name.Equals("StoreLayout"))
                Debug.Log((id++) + ": " + i.id);
            i.State.InitAnimations(r, i);
            // Items start enabled exactly when they are marked visible.
            i.Enabled = i.visible;
        }

        // Drawables load only after every item's animation state has been initialised.
        foreach (var i in this)
        {
            if (i.drawable == null)
                continue;
            i.drawable.Load(wrapper);
        }

        // Set last, after every drawable has been loaded.
        Loaded = true;
    }

    public bool Loaded
    {
		get {return loaded;}
		set {loaded = value;}
	}

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable<PageLayout.ImageData>)this).GetEnumerator();
    }

    IEnumerator<PageLayout.ImageData> IEnumerable<PageLayout.ImageData>.GetEnumerator()
    {
        // Each enumeration builds new ImageData objects from Data for the layout's current
        // platform.
        return Data(platform).GetEnumerator();
    }

    /// <summary>
    /// Cache for the string indexer; misses are not stored, so an unknown key is searched for again
    /// on each call.
    /// </summary>
    Dictionary<string, ImageData> cached_data = new Dictionary<string, ImageData>();

    public ImageData this[string key]
    {
        get
        {
            if (!cached_data.ContainsKey(key))
            {
                // A cached wrapper keeps the platform the layout had when it was first found.
                var img = this.FirstOrDefault(x => x.id == key);
                if (img != null)
                    cached_data[key] = img;
                return img;
            }
            else
                return cached_data[key];
        }
    }

    public ImageData this[int i]
    {
        get
        {
            // ElementAt walks the layer-ordered enumeration, so i is a position by layer, not an
            // index into items.
            return this.ElementAt(i);
        }
    }

    public void Dispose()
    {
        // Disposes every non-null drawable; items without one are skipped.
        var drawables = this.Where(data => data.drawable != null).Select(data => data.drawable);
        foreach (var i in drawables)
        {
            i.Dispose();
        }
    }

    public ImageData GetImageData(ImageItem item, Target_Platform platform)
    {
        // The scale holds the platform's dimensions, which the pixel indexer and anchored display
        // rects transform by.
        var scale = Static.GetPlatformDimensions(platform) ;

        return new ImageData()
        {
            item = item,
            platform = platform,
            scale = scale,
        };
    }

    public IEnumerable<ImageData> Data(Target_Platform platform)
    {
        // OrderBy is stable, so items on the same layer keep their list order.
        foreach (var i in items.OrderBy(x => x.layer))
        {
            yield return GetImageData(i, platform);
        }
    }

}
