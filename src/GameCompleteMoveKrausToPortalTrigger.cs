/*
 * Plays the final portal sequence. It locks the player and points the tracking camera at
 * finalCamera. It walks the Kraus character to the midway point, spawns the portal, plays one
 * narrative, walks the character into the portal and plays another. It then removes the character,
 * enables the last level, moves the camera to samuraiCamera and lets the player move. A missing
 * dependency or movement component ends the sequence early with a warning.
 */
using UnityEngine;
using System.Collections;

public class GameCompleteMoveKrausToPortalTrigger : Trigger
{
    public Transform portalPrefab;
    public SimpleCharacter krausPrfab;
    public Transform portalPosition;
    public Transform midwayPoint;
    public Transform currentKraus;
    public Camera finalCamera;
    public Camera samuraiCamera;


    public string midwayNarrativeString = "kraus_at_mid";
    public string finalNarrative = "after_kraus_leaves";

    public override IEnumerator Fire()
    {

        // The player lock and the two-second camera wait happen only when the main camera has a
        // TrackingCamera. canMove is set true at the end either way.
        if (Camera.main.GetComponent<TrackingCamera>() != null)
        {
            Camera.main.transform.GetComponent<TrackingCamera>().SetTargetCamera(this, finalCamera);
            Static.MuseumOverworld.Chuck.GetComponent<MuseumPlayerControl>().canMove = false;
            yield return new WaitForSeconds(2f);

        }

        //Second chance
        if (currentKraus == null)
        {
            // A missing character is spawned from the prefab at a fixed overworld position.
            currentKraus = Generics.Duplicate(krausPrfab, new Vector3(.1f,0,12.1f)).transform;
        }

        var curPos = currentKraus.position;
        // An instance without SimpleControl is replaced with a fresh prefab copy at the same spot,
        // so the moves below have a controller.
        if (currentKraus.GetComponent<SimpleControl>() == null)
        {
            
            Destroy(currentKraus.gameObject);
            currentKraus = Generics.Duplicate(krausPrfab,curPos).transform;
        }

        var ctrl = currentKraus.GetComponent<SimpleControl>();

        if (portalPrefab == null || portalPosition == null || currentKraus == null)
        {
            Debug.LogWarning(" A  GameCompleteMoveKrausToPortalTrigger prefab is missing one of its dependencies  ");
            yield break;
        }

        if (ctrl != null)
        {
            
            // Waiting on the nested coroutine means the sequence continues only after the walk
            // finishes.
            yield return StartCoroutine(ctrl.YieldMoveToPosition(midwayPoint.position));
            ctrl.LookAt(Static.Player.transform.position);
        }
        else
        {
            Debug.LogWarning(" Somehow Kraus has lost his movement component. This would be due to an impressive series of unfortunate events. ");
            yield break;
        }

        // The portal appears only after the character has reached the midway point and turned
        // toward the player.
        Generics.Duplicate(portalPrefab, portalPosition.position);
        
        Static.MuseumOverworld.StartVortexSound();

        yield return new WaitForSeconds(1f);


       
        // The narrative key is the base name, an underscore and the enum name, for example
        // "kraus_at_mid_AddOn".
        yield return Static.NarrativeRunner.StartCoroutine(Static.NarrativeRunner.Play(midwayNarrativeString + "_" + OverworldNarrativeType.AddOn));
        // Turns to face the portal before walking into it.
        ctrl.LookAt(portalPosition.position);
       

        if (ctrl != null)
        {
            yield return StartCoroutine(ctrl.YieldMoveToPosition(portalPosition.position));
        }
        else
        {
            Debug.LogWarning(" Somehow Kraus has lost his movement component. This would be due to an impressive series of unfortunate events. ");
            yield break;
        }
        yield return Static.NarrativeRunner.StartCoroutine(Static.NarrativeRunner.Play(finalNarrative + "_" + OverworldNarrativeType.AddOn));

        Destroy(currentKraus.gameObject);

        Static.MuseumOverworld.EnableLastLevel();

        if (Camera.main.GetComponent<TrackingCamera>() != null)
        {
            Camera.main.transform.GetComponent<TrackingCamera>().SetTargetCamera(this, samuraiCamera);
            yield return new WaitForSeconds(1f);

        }
        Static.MuseumOverworld.Chuck.GetComponent<MuseumPlayerControl>().canMove = true;
        yield break;
    }
}
