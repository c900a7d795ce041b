/*
 * Sets up a loaded level and answers spatial queries about it. Awake copies the level model and a
 * hidden path mesh, spawns the protected object on regular levels, and builds the NavMesh. It then
 * finds the triangle under the player spawn, spawns the player there and places a window prefab at
 * each window marker. Inside treats a triangle as inside when it connects to that spawn triangle.
 * The window queries pick the closest window, optionally limited to windows with free access or a
 * vision cone that sees a target.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class LevelData : MonoBehaviour {
  [SerializeField]
  private GameObject player_prefab;

  public Window window_prefab;
  public ProtectedObject protectedObjectPrefab;

  [NonSerialized]
  public GameObject level_geometry;

  [NonSerialized]
  public List<Window> windows;

  public static string playerSpawn = "Player Spawn";
  public static string window  = "Window";

  public static string zombieSpawn =  "Spawn Point";
  public static string importantObject = "Important Object";

  public static string hitPoint =  "HitPoint";
  public GooManager gooManager;
  public GooManager GooManager { get { return gooManager; } }

  public List<Window> Windows { get { return windows; } set { windows = value; } }

  public ZombieSpawner zombieSpawner;
  public ZombieSpawner ZombieSpawner  { get { return zombieSpawner; } }

  [SerializeField]
  ProtectedObject protectedObject;
  public ProtectedObject ProtectedObject { get { return protectedObject; } }
  
  [NonSerialized]
  public NavMesh navMesh;
  [NonSerialized]
  public Transform inside_marker;

  int inside_tri;

  /// <summary>
  /// Without a navmesh every position counts as inside; otherwise a triangle is inside when it is
  /// the spawn triangle or the path lookup toward it returns a non-negative ID.
  /// </summary>
  public bool Inside(int tri) {
    if (!navMesh)
      return true;

    if (tri == inside_tri)
      return true;
    
    return navMesh.LookupNextTriangleAlongPath(tri, inside_tri) >= 0;
  }

  /// <summary>
  /// hint carries the last known triangle ID in and receives the newly found one, so callers that
  /// keep it between calls pass the previous result back in.
  /// </summary>
  public bool Inside(Vector3 pos, float radius, ref int hint) {
    if (!navMesh)
      return true;

    hint = navMesh.GetTriangleIDWithPoint(pos, radius, hint);
    return Inside(hint);
  }

  public bool Inside(Component c, float radius, ref int hint) {
    return Inside(c.transform.position, radius, ref hint);
  }

  void Awake() {
    Static.GameNavigator.currentStep.wasSuccess = false;
    if (Static.LevelData)
      Debug.LogError("level data already exists");
    // Without a loaded level Awake stops here, so navMesh stays null and all Inside overloads
    // return true.
    if (!Static.Loader.Loaded)
    {
      Debug.LogWarning("No Level Present. Assuming a test start");
      return;
    }
    Static.LevelData = this;

    windows = FindSceneObjectsOfType(typeof(Window)).Cast<Window>().ToList();
    zombieSpawner = this.GetComponentInChildrenSafe<ZombieSpawner>();
    
    XoobisLevel level_data = Static.CurrentLevel.level_data;
    level_geometry = Generics.Duplicate(level_data.levelModel, level_data.levelModel.transform);
  
    GameObject pathMesh = Generics.Duplicate(level_data.pathMeshModel, level_data.pathMeshModel.transform);
    // The path mesh is hidden; it is kept to carry the NavMesh component added below.
    foreach (Renderer r in pathMesh.GetComponentsInChildren<Renderer>())
      r.enabled = false;
    
    inside_marker = level_geometry.SearchByName(playerSpawn).First().transform;

    if (Static.CurrentLevel.level_data.type == LevelType.Normal)
    {
      // this doesn't have to exist on boss levels
      Transform important_object = level_geometry.SearchByName(importantObject).First().transform;
      protectedObject = Generics.Duplicate(protectedObjectPrefab, important_object.transform).GetComponentSafe<ProtectedObject>();
      
      protectedObject.transform.parent = important_object.parent;
      
      // Children are copied to a list first so reparenting them does not change the child
      // collection while it is being enumerated.
      List<Transform> childrenToNewParent = new List<Transform>();
      foreach (Transform child in important_object)
        childrenToNewParent.Add(child);
        
      foreach (Transform child in childrenToNewParent)
        child.parent = protectedObject.transform;
    }
  
    navMesh = pathMesh.AddComponent<NavMesh>();
    Static.NavMeshDispenser.LevelNavMesh = navMesh;
  
    if (navMesh)
      inside_tri = navMesh.GetTriangleIDWithPoint(inside_marker.position);
  
    Generics.Duplicate(player_prefab, inside_marker);
    GameObject[] w = level_geometry.SearchByName(window);
    // Each window marker gets a window prefab copy through PlaceWindow, replacing the list found at the
    // start of Awake.
    windows = w.Select(PlaceWindow).ToList();
  
  
    inside_marker = level_geometry.SearchByName(playerSpawn).First().transform;
  }

  void OnDestroy() {
    if (navMesh)
      Destroy(navMesh);
  }

  Vector3 nearest_pos;

  float DistTo(Window w) {
    return Vector3.Distance(w.transform.position, nearest_pos);
  }

  public Window NearestWindow(Target position) {
    nearest_pos = position;
    return windows.ArgMin(DistTo);
  }
  
  public bool IsEnemyInLineOfSight(Window w, Target lineOfSightTarget)
  {
    if (w.GetComponentInChildrenSafe<VisionCone>().InView(lineOfSightTarget))
      return true;
    
    return false;
  }
  
  public Window GetNearestAvailableWindow(Transform t)
  {
    // Only windows whose access tokens report access available are considered; the closest of
    // those to t wins.
    return Static.LevelData.windows.Where(w => w.AccessTokens.AccessAvailable()).ArgMin(w => Vector3.Distance(w.transform.position, t.transform.position));
  }

  public Window NearestWindowWithLineOfSight(Target toBeNearest, Target lineOfSightTarget) {
    Window nearest = null;
    // -1 marks that no window has been seen yet, since a real distance is never negative; with no
    // window in view the result is null. Example: visible windows 5 and 3 away give the one at 3.
    float minDistSoFar = -1f;
    
    foreach (Window w in windows)
    {
      if (w.GetComponentInChildrenSafe<VisionCone>().InView(lineOfSightTarget))
      {
        float d = Vector3.Distance(toBeNearest, w.transform.position);
        if (minDistSoFar == -1f || d < minDistSoFar)
        {
          nearest = w;
          minDistSoFar = d;
        }
      }
    }

    return nearest;
  }

  Window PlaceWindow(GameObject w) {
    return Generics.Duplicate(window_prefab, w.transform);
  }
}
