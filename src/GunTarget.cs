/*
 * Shows a marker that follows a transform, fades out and hands itself back to its GunTargetPool.
 * Activate turns it on and starts Fade, and LateUpdate copies the followed position after other
 * updates have moved it. Fade ends by clearing the follow, pushing itself back into the pool and
 * deactivating.
 */
using System.Collections;
using UnityEngine;

public class GunTarget : MonoBehaviour {
    public  GunTargetPool pool;
    private Transform followTransform;  
    public Transform FollowTransform {
        get { return this.followTransform; } 
        set { this.followTransform = value; }
    }
    
    public float time = 0.8f;
    public float fadeoutPoint = 0.4f;

    public void Activate(Transform transformToFollow) {
        gameObject.SetActiveRecursively(true);
        followTransform = transformToFollow;
        StartCoroutine(Fade());
    }
    
    void LateUpdate() {
        if (followTransform) {
            transform.position = followTransform.position;
        }
    }
    
    IEnumerator Fade() {
        float t = time;
        var renderer = this.GetComponentInChildrenSafe<Renderer>();
        Color c = renderer.material.color;
        Color faded = new Color(c.r, c.g, c.b, 0);
        
        // With time 0.8 and fadeoutPoint 0.4, the marker stays opaque for 0.4 s; at t 0.2, u is
        // 0.5 and alpha is half the original.
        while (t > 0) {
            t -= Time.deltaTime;
            if (t < fadeoutPoint) {
                float u = t / fadeoutPoint;
                renderer.material.color = Color.Lerp(faded, c, u);
            }
            yield return null;
        }
        // Putting the colour back leaves a reused target opaque the next time it is activated.
        renderer.material.color = c;
        
        followTransform = null;
        pool.ReturnTargetToPool(this);
        gameObject.SetActiveRecursively(false);
    }
}
