/*
 * Trigger zone on the tentacle. While the root TentacleTrap is not retracting, entering enemies
 * are added to its trapped list and set canPunch, and leaving enemies are removed.
 */
using UnityEngine;

public class Tentacle : MonoBehaviour
{
    private TentacleTrap gun;

    void Start()
    {
        gun = transform.root.GetComponent<TentacleTrap>();
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.GetComponent<Enemy>() && !gun.IsRetracting())
        {
            gun.canPunch = true;
            gun.trapped.Add(collider.transform);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if(collider.GetComponent<Enemy>() && !gun.IsRetracting())
        {
            gun.trapped.Remove(collider.transform);
        }
    }
}
