/*
 * Shows or hides the renderer found by GetComponentInChildrenSafe under each star named "Star"
 * plus the number. For example, ShowStar(2, false) hides "Star2".
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressObjectHolder : MonoBehaviour {

    public List<Transform> stars = new List<Transform>();

    public void ShowStar(int s, bool show){

        foreach(Transform star in stars){
            string starString = string.Concat("Star", s);
           
            if(star.name == starString){
                star.GetComponentInChildrenSafe<Renderer>().enabled = show;
            }
        }
    }
}
