/*
 * A clickable level marker that reports itself to the shared events hub, carrying its level id and
 * camera references.
 */
using UnityEngine;

public class InputProxy : Clickable
{
    public Transform outsideTarget;
    public Camera associatedCamera;
    public Camera menu_cam;

    public string levelId;


    public override void Clicked(Vector3 pos)
    {
        Static.Events.ClickedLevelProxy ( this );
    }
}
