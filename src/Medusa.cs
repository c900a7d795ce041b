/*
 * Petrifying bullet and helper: a hit queues a debuff, and MedusaHelper, once loaded with the
 * enemy, disables its scripts, swaps its materials and calls Kill on it two seconds later.
 */
using UnityEngine;
using System.Collections;

public class Medusa : Bullet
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

public class MedusaHelper : MonoBehaviour
{
    private Transform enemy;

    public void LoadContent(Bullet b, Transform t)
    {
        enemy = t;
    }

    public void Run()
    {
        // Turning off every MonoBehaviour under the enemy stops its own scripts for the two
        // seconds.
        foreach (MonoBehaviour m in enemy.GetComponentsInChildren<MonoBehaviour>())
        {
            m.enabled = false;
        }
        foreach (Renderer renderer in enemy.GetComponentsInChildren<Renderer>())
        {
            renderer.material = Resources.Load("FX_tendrils", typeof(Material)) as Material;
        }
        StartCoroutine(WaitThenDie(enemy));
    }

    /// <summary>
    /// Polls each frame until two seconds have passed, then calls Kill on the enemy and after that
    /// on this helper's object.
    /// </summary>
    private IEnumerator WaitThenDie(Transform enemy)
    {
        float startTime = Time.time;
        float duration = 2f;

        while (startTime + duration > Time.time)
            yield return null;

        enemy.gameObject.Kill(this);

        gameObject.Kill();
    }
}
