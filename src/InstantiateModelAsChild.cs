/*
 * Instantiate copies model through Generics.Duplicate, parents the copy under this object and
 * leaves it inactive.
 */
using UnityEngine;

public class InstantiateModelAsChild : MonoBehaviour {
    public Transform model;
    
    public void Instantiate() {
        Transform theModel = Generics.Duplicate<Transform>(this.model, transform);
        theModel.parent = transform;
        theModel.gameObject.SetActiveRecursively(false);
    }
}
