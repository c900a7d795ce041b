/*
 * A deployable cleaning bot. InitUsingXoobisData must be called first: it copies tuning values and
 * sounds, registers the HUD button, attaches the model and stops the looping sound on pause.
 * Deploy moves the bot to the player and starts CleaningCycle. The cycle steers Movement to the
 * nearest goo and runs Clean once the bot is within radius. After roombaNumCleansBeforeReturn
 * cleans, or when no goo is left, it heads back to the player and Disappear fades the bot out and
 * resets it for the next deploy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Movement))]
[RequireComponent(typeof(Rigidbody))]
public class iZoombot : MonoBehaviour, IHUDRegistrant
{
    public float hp_per_hit = 20;
    public float timeBetweenHits = 1.0f;
    public float radius = 0.2f;

    public XoobisCleaningTool xoobisData;
    
    AudioClip vacStartSound;
    AudioClip vacMiddleSound;
    AudioClip vacEndSound;
    AudioClip vacSlurpSound;


    float time;
    float rotateSpeed = 10.0f;
    
    Movement movement;
    public bool deployed = false;
    private ManagedSound middleSoundDisposable;
    int numCleans = 0;

    /// <summary>
    /// Holds subscriptions made during init; they are disposed in OnDestroy.
    /// </summary>
    List<IDisposable> disposables = new List<IDisposable>();

    public void InitUsingXoobisData(XoobisCleaningTool theXoobisData)
    {
        xoobisData = theXoobisData;

        hp_per_hit = xoobisData.damagePerHit;
        timeBetweenHits = xoobisData.roombaTimeBetweenHits;
        rotateSpeed = xoobisData.roombaRotateSpeed;
     	radius = xoobisData.radius;
     	
     	vacStartSound = xoobisData.vacuumAudioPackage.startSound;
	    vacMiddleSound = xoobisData.vacuumAudioPackage.middleSound;
	    vacEndSound = xoobisData.vacuumAudioPackage.endSound;
	    vacSlurpSound = xoobisData.vacuumAudioPackage.slurpSound;

        Static.HUDManager.RegisterButton(this, xoobisData.buttonName, true);

        var go = Generics.Duplicate(xoobisData.modelPrefab, transform.position);
        go.transform.parent = transform;

		Static.Events.GamePaused.Subscribe(()=>{
			// Clearing the reference lets Clean start the loop again after the pause ends.
			if (middleSoundDisposable != null) middleSoundDisposable.Dispose();
			middleSoundDisposable = null;
		}).AddTo(disposables);
    }
    
    public void Deploy(InputEvent e)
    {
    	// Deploy is ignored while the bot is out; Disappear clears the flag.
    	if (deployed) return;

        movement = GetComponent<Movement>();

        if (Static.Player) {
            // The bot starts from the player's rigidbody position, and the transform is matched so
            // the first distance checks use it.
            rigidbody.position = Static.Player.rigidbody.position;
        }
        else {
            Debug.LogWarning(this + ": Static.Player is null");
        }

        transform.position = rigidbody.position;


        gameObject.SetActiveRecursively(true);
        deployed = true;
        StartCoroutine(CleaningCycle());
    }

    void OnDestroy()
    {
		if (middleSoundDisposable != null)
		    middleSoundDisposable.Dispose();
        disposables.Dispose();
    }
    
    public void setFlag(){}
    
    public int getGA()
    {
    	return 0;
    }
	
	IEnumerator CleaningCycle()
	{
	    while (true)
	    {
	        Goo nearestGoo = Static.LevelData.GooManager.NearestGoo(transform.position);
	        if (nearestGoo && numCleans < xoobisData.roombaNumCleansBeforeReturn) {
	            Vector3 target = nearestGoo.transform.position;
	            transform.LookAt(target);

	            // Each frame either moves the bot closer or cleans until the goo dies, then
	            // searches again.
	            if (Vector3.Distance(transform.position, target) > radius) {
	                movement.Target = target;
	            } else {
	                yield return StartCoroutine(Clean(nearestGoo));
	            }
	        } else if (Static.Player) {
	            Vector3 target = Static.Player.transform.position;
	            if (Vector3.Distance(transform.position, target) > radius) {
	                movement.Target = target;
	            } else {
	                // Reaching the player ends the cycle; the next Deploy starts a new one.
	                yield return StartCoroutine(Disappear());
	                break;
	            }
	        } else {
	            Debug.LogWarning(this + ": Static.Player is null");
	        }
	        yield return null;
	    }
	}

    IEnumerator Clean(Goo goo)
	{
		Static.SoundMaster.PlaySFX(vacStartSound);

		Health health = goo.GetComponent<Health>();
		time = 0;

		float startSoundPlayedAt = Time.realtimeSinceStartup;

		while (true)
		{
		    // The looping middle sound starts once the start sound has finished, timed in real
		    // time so timeScale does not affect it. It starts only when none is already playing
		    // and the game isn't paused.
		    if (vacStartSound && Time.realtimeSinceStartup - startSoundPlayedAt > vacStartSound.length && middleSoundDisposable == null && !Static.Pause.Paused) {
		        middleSoundDisposable = Static.SoundMaster.PlayCancellableLoopingSFX(vacMiddleSound);
		    }

			transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed);

			time += Time.deltaTime;
			// Damage lands every timeBetweenHits: with 20 HP per hit every 1 s, a goo with 100 HP
			// dies after 5 s.
			if (time >= timeBetweenHits) {
				time = 0;
				DamageInfo dmgInfo = new DamageInfo(hp_per_hit, this, Vector3.zero);
				health.DealDamage(ref dmgInfo);
				if (health.Dead) {
				    if (middleSoundDisposable != null) middleSoundDisposable.Dispose();
				    middleSoundDisposable = null;

					Static.SoundMaster.PlaySFX(vacSlurpSound);					

					numCleans++;
					// Clean returns only when the goo dies, and each kill counts toward the return
					// limit.
					break;
				}
			}
			yield return null;
		}
	}
	
	IEnumerator Disappear()
	{
		Renderer cRenderer = this.GetComponentInChildrenSafe<Renderer>();
		Color originalColor = cRenderer.material.color;
		
		Static.SoundMaster.PlaySFX(vacEndSound);
		
		while (true)
		{
			Color c = cRenderer.material.color;
			// Alpha drops by the frame delta and scale shrinks by 6% per frame; from alpha 1 the
			// fade ends after about one second, by which time scale is near 0.94^60, roughly 0.02
			// at 60 fps.
			float alpha = c.a - Time.deltaTime;
			cRenderer.material.color = new Color(c.r, c.g, c.b, alpha);
			transform.localScale = transform.localScale * .94f;
			
			if (cRenderer.material.color.a < .01f)
			{
				deployed = false;
				gameObject.SetActiveRecursively(false);
				// Colour and unit scale are restored so the next deploy starts fully visible.
				cRenderer.material.color = originalColor;
				transform.localScale = new Vector3(1, 1, 1);
				numCleans = 0;
				break;
			}
			yield return null;
		}
	}
	
	public bool ButtonUsable()
    {
        // Unity's overloaded null check also catches a destroyed bot.
        if (this == null || gameObject == null) return false;
        
        Goo nearestGoo = Static.LevelData.GooManager.NearestGoo(transform.position);
        // Usable only with goo somewhere, goo inside, the bot not deployed and a Normal level.
        return nearestGoo && !deployed && Static.LevelData.GooManager.GooExistsInside() && Static.CurrentLevel.level_data.type == LevelType.Normal;
    }
    
    public void UseButton(InputEvent e)
    {
        Deploy(e);
    }
}
