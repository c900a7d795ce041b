/*
 * Each time the mount raises BurstFire, fires numBulletsPerShot pooled bullets from a coroutine,
 * one every secondsBetweenBullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Mount))]
[RequireComponent(typeof(BulletPool))]
public class MachineGun : MonoBehaviour
{
    private Mount mount;
    private BulletPool bulletPool;
    void Start()
    {
        mount = transform.GetComponent<Mount>();
        bulletPool = transform.GetComponent<BulletPool>();
        mount.BurstFire += FireBurst;
        bulletPool.InitWithExistingContent();
    }

    private void FireBurst()
    {
        StartCoroutine(BurstFireInternal());
    }

    private IEnumerator BurstFireInternal()
    {
        for (int i = 0; i < mount.numBulletsPerShot; i++)
        {
            Static.SoundMaster.PlaySFX(mount.type.audioPackage.hitSound);
            var bullet = bulletPool.NextFreeBullet();
            var dir = mount.bulletSpawn.forward;
            // The first bullet goes straight. Later ones turn about world up by a random angle
            // within half the spread either way, so a spread of 5 gives up to 2.5 degrees.
            if (i > 0)
            {
                var angle = Random.value * mount.bulletSpreadAngle / 2;
                if (Random.value < 0.5f)
                {
                    angle = -angle;
                }
                var q = Quaternion.AngleAxis(angle, Vector3.up);
                dir = q * dir;
            }
            mount.muzzleFlash.Appear();
            bullet.Activate(mount.bulletSpawn.position, dir);
            yield return new WaitForSeconds(mount.secondsBetweenBullets);
        }
    }
}
