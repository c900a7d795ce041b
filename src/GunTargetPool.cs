/*
 * Preallocates size inactive GunTarget copies under a new "GunTargetPool" object and shows one on
 * each clicked enemy. Start builds the stack before it subscribes to EnemyClicked, and targets
 * push themselves back through ReturnTargetToPool when their fade ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunTargetPool : MonoBehaviour {
    public GunTarget gunTarget;
    public Stack<GunTarget> pool;
    public int size = 8;

    public void Start() {
        SetupPool();
        Static.Input.EnemyClicked += ShowTarget;
    }

    void OnDestroy() {
        Static.Input.EnemyClicked -= ShowTarget;
    }
    
    void SetupPool() {
        GameObject parent = new GameObject("GunTargetPool");
        pool = new Stack<GunTarget>(size);
        for (int i = 0; i < size; i++) {
            GunTarget theGunTarget = Instantiate(gunTarget) as GunTarget;
            theGunTarget.transform.parent = parent.transform;
            theGunTarget.pool = this;
            theGunTarget.gameObject.SetActiveRecursively(false);
            theGunTarget.transform.position = Vector3.zero;
            pool.Push(theGunTarget);
        }
    }
    
    public void ShowTarget(Enemy enemy) {
        GunTarget gt = NextFreeTarget();
        // When every target is in use, NextFreeTarget returns null and that click shows nothing.
        if (gt) {
            gt.Activate(enemy.transform);
        }
    }
    
    public GunTarget NextFreeTarget() {
        return pool.Count > 0 ? pool.Pop() : null;
    }
    
    public void ReturnTargetToPool(GunTarget target) {
        pool.Push(target);
    }
    
    /// <summary>
    /// Only the stack's references are dropped; targets still fading push themselves back
    /// afterwards.
    /// </summary>
    public void ClearPool() {
        pool.Clear();
    }
}
