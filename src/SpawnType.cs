using UnityEngine;
/*
 * This is the archetype of each zombie that we have
 */
 
 [System.Serializable]
 public class SpawnTypeAudioPackage
 {
	// press panic action
	public AudioClip loopSound;
	
	//Positions Zombie overlapping your detachment point vocalizes
	public AudioClip[] attackPlayer;
	
	// Zombie is standing at window during attack.
	public AudioClip[] attackWindow;
	
	public AudioClip[] attackSpecial;
	
	// Positions Zombie dead.
	public AudioClip[] normalDeath;
	
	// Positions Zombie is standing at window when you detach
	public AudioClip[] chuckResponse;
	
	public AudioClip footSteps;
	
	public TimedRepeatAudioClip repeatingSound;
 }
 
 [System.Serializable]
 public class TimedRepeatAudioClip
 {
	public AudioClip clip;
	
	public float timeBetweenPlays = 10;
 }

public class SpawnType : ScriptableObject
{
    public SpawnTypeAudioPackage audioPackage;
	
	public EnemyType enemyType;
	
	// Prefab to be used in the spawn mechanic --> DOES HAVE NAVIGATION
	public GameObject prefab;

	//Does this zombie catch on fire?
	public bool canCatchFire;
	
    public bool hasPopUp;

	//Amount of damage this zombie does when it hits the player
	public float damage;

    //How much damage this zombie takes per second if he is set on fire
    public float fireDamage;

    //How fast this zombie moves 
    public float walkSpeed;

    //How fast this zombie pursues the player
    public float runSpeed;

	//Amount of Health this zombie has
	public float maxHP;
	public int scoreValue = 100;

	public float window_attack_delay;
	
	public float player_attack_delay;
	
	public float special_attack_delay;

    public float pound_attack_delay;
	
    public bool hasShadow = true;

    public bool springsInWindow;

    public DebuffFlags debuffFlags;

    //Determines how hard they will try to attack the window
    public float protectedObjectPreference;
	
	public string previewClipName;
	
	public GameObject previewFX;

    public string enemyName;

    public string description;

    public Texture2D popup_icon;
}
