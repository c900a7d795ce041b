/*
 * Keeps a set of the GameObjects currently inside a trigger sphere that is added in Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RadiusCheck : MonoBehaviour
{
    public float radius = 0f;
    HashSet<GameObject> objects = new HashSet<GameObject>();

    public IEnumerable<GameObject> Items { get { return objects; } }

	void Awake()
    {
        var collider = gameObject.AddComponent<SphereCollider>();
        // The radius is read once, in Awake. Changing `radius` later does not resize the collider.
        collider.radius = radius;
        collider.isTrigger = true;

        // The kinematic Rigidbody lets the trigger report overlaps without physics moving this
        // object.
        var body = gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
	}

    void OnTriggerEnter(Collider c)
    {
        objects.Add(c.gameObject);
    }

    void OnTriggerExit(Collider c)
    {
        // One collider leaving removes the whole GameObject, even if another of its colliders is
        // still inside.
        objects.Remove(c.gameObject);
    }
}
