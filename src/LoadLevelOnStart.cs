/*
 * When no level has been loaded yet, clears out scene objects and sends the game navigator forward
 * to the configured level.
 */
using System.Linq;
using UnityEngine;

public class LoadLevelOnStart : MonoBehaviour
{
	public string level;
    public int night=1;

	void Start ()
	{
        if(!Static.Loader.Loaded)
        {
            Debug.Log("Force loading level");
            foreach(var o in FindObjectsOfType(typeof(MonoBehaviour)))
            {
                var c = o as MonoBehaviour;
                // The whole GameObject of each behaviour outside the shared root is destroyed.
                if(c!=null && c.transform.root.name != Static.RootName)
                    Destroy(c.gameObject);
            }
            var navigator = Static.GameNavigator;
            // First throws if no world lists the level id.
            navigator.CurrentWorld = navigator.worlds.First(w => w.levels.Any(l => l.id == level)).id;
            navigator.CurrentLevel = level;
            navigator.Forward(Transition.Level);
        }
	}
}
