/*
 * In the scene view, draws a green cross 30 units wide and a 10-unit cube at the object's local
 * position.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
    public void OnDrawGizmos()
    {
        Vector3 v =transform.localPosition;
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(v.x-15, v.y, v.z), new Vector3(v.x+15, v.y, v.z));
        Gizmos.DrawLine(new Vector3(v.x, v.y-15, v.z), new Vector3(v.x, v.y+15, v.z));
        Gizmos.DrawCube(transform.localPosition, new Vector3(10, 10, 10));
    }
}
