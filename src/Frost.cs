/*
 * Freezing bullet: on an enemy hit it impacts and queues a debuff of its bullet type with
 * ZombieDebuffer; FrostHelper swaps the enemy's renderer materials when run.
 */
using UnityEngine;
using System.Collections.Generic;

public class Frost : Bullet
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Enemy>())
        {
            DoImpact(other);
            ZombieDebuffer.AddDebuff(new DebuffVictim(other.gameObject, data.bulletType, this));
        }
    }
}

public partial class FrostHelper : MonoBehaviour
{
    private Transform enemy;
    private List<Animation> animations = new List<Animation>();

    /// <summary>
    /// Only the enemy is kept, and Run reads it, so LoadContent must be called first.
    /// </summary>
    public void LoadContent(Bullet b, Transform t)
    {
        enemy = t;
    }

    public void Run()
    {
        foreach (Renderer renderer in enemy.GetComponentsInChildren<Renderer>())
        {
            renderer.material = Resources.Load("FX_tendrils", typeof(Material)) as Material;
        }
        StartCoroutine(WaitThenDie(enemy));
    }
}
