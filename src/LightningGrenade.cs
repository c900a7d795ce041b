using UnityEngine;

public class LightningGrenade : Grenade
{
    public Transform spreadEffect;
    private AudioClip shockSound;
    public Transform shockEffect;
    public float spreadRadius;
    public float spreadSpeed;
    public float spreadDamage;

    bool foundBadguy = false;

    protected override void AffectEnemy(Collider anObject)
    {
        //if thing we ran into is a zombie which hasn't been hit before
        if (canDamage && anObject.GetComponent<Enemy>() && !alreadyDamaged.Contains(anObject.transform))
        {
            DamageInfo damageInfo = new DamageInfo(type.data.damage, this, Vector3.zero);

            if (!foundBadguy)
            {
                foundBadguy = true;

                GameObject spreadGameObject = new GameObject("Lightning Helper");
                LightningGrenadeHelper help = spreadGameObject.AddComponent<LightningGrenadeHelper>();
                spreadGameObject.transform.position = anObject.transform.position;

                Transform effect = spreadEffect.Duplicate(anObject.transform);
                effect.transform.parent = spreadGameObject.transform;

                help.ShockSurroundingEnemies(anObject.transform.position, spreadRadius, spreadSpeed, shockSound, shockEffect);

                anObject.GetComponent<Health>().DealDamage(ref damageInfo);
                //add zombie to list of those that are already damaged
                alreadyDamaged.Add(anObject.transform);

            }
            else
            {
                anObject.GetComponent<Health>().DealDamage(ref damageInfo);
                //add zombie to list of those that are already damaged
                alreadyDamaged.Add(anObject.transform);
            }

            shockEffect.Duplicate(anObject.transform);
        }
    }
}
