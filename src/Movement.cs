/*
 * Moves a Rigidbody across the ground toward Target. Each FixedUpdate it asks Navigation for the
 * next waypoint, then takes a step clamped to walk_speed or run_speed, adds any Steering offset
 * and lets Navigation restrict the result. With no target, it applies steering alone. It publishes
 * velocity and Direction for other components to read.
 */
using UnityEngine;

[RequireComponent(typeof(Navigation))]
[RequireComponent(typeof(Rigidbody))]
public class Movement : MonoBehaviour {
	
	// physical variables
	public float radius;
	public float walk_speed;
	public float run_speed;

    // movement criteria		
	Navigation nav;
	Steering steering;

    public bool movingCheck;
    public bool run;
    public float weight = 1;
    public float stopDistance = 0.05f;
    public bool restrict = true;
	
	// current target of this Movement.
	public Target Target { get; set; }
	
	// Whether we are currently moving to our target.
	
	public bool Moving
	{
		get
        {
					
			// Example: with stopDistance 0.05, a target 0.04 units away on the XZ plane counts as
			// reached.
			return 
				enabled &&
				Target &&
				VectorExtensions.XZDistance(Target, transform.position) > stopDistance;
		}
	}
	
	// Whether we ever reached our target
	
	public bool WasCancelled
	{
		get
		{
			return false;
		}
	}
	
	// on disabled, set velocity and direction to zero.
	
	void OnDisable()
	{
		velocity = 0;
		Direction = Vector3.zero;
	}
	
	// (Read Only) velocity of movement
	
	public Vector3 Direction { get; private set; }
	
	public float velocity { get; private set; }
    public float speed
    {
        get { return run ? run_speed : walk_speed; }
    }

    void Start()
    {
        nav = GetComponent<Navigation>();
        steering = GetComponent<Steering>();
    }
	
	public void FixedUpdate()
	{
        // This is reset every physics step and set again only when MoveTo runs.
        movingCheck = false;
		
		Vector3 steer = Vector3.zero;
		
		if (Moving)
		{
			// -1 means there is no triangle hint. A target with a Navigation supplies its cached
			// triangle; otherwise the mesh works one out from the target's GameObject.
			int dest_hint = -1;
				
			Navigation n = Target.GetComponent<Navigation>();
			Transform t = Target.GetComponent<Transform>();
			
			if (n)
			{
				dest_hint = n.current_tri_hint;
			}
			else if (t)
			{
				dest_hint = Static.NavMeshDispenser.mesh.GetHintFromObject(t.gameObject);
			}

            Target target = nav.Navigate(Target, radius, dest_hint);
			
			if (target)
			{
				var newPos = rigidbody.position
					+ (target - rigidbody.position).normalized 
					* speed
					* Time.deltaTime;

				// Direction keeps only the horizontal part of the step, because the subtracted
				// point shares newPos's height.
				Direction = (newPos - new Vector3(rigidbody.position.x,newPos.y,rigidbody.position.z)).normalized;
			}
			
            if (target && steering)
            {
                steer = steering.Steer(transform.position, radius);
            }
			
            if(target)MoveTo(target, steer);
			
		}
		else
		{
			if (steering) 
			{
				steer = steering.Steer(transform.position, radius);
				MoveTo(transform.position, steer);
			}
		}
	}

    public void PositionController(Vector3 newPosition)
    {
    }
	
	void MoveTo(Vector3 destination, Vector3 steer)
	{
		// A NaN steering vector would corrupt the position, so it is replaced with zero.
		if (float.IsNaN(steer.magnitude))
		{
			Debug.LogError("steering is freaking out");
			steer = Vector3.zero;
		}
		
		movingCheck = true;

		
		// The step is worked out at height 0, and the result is written to the Rigidbody, so its y
		// becomes 0 plus any vertical steering.
		Vector3 pos1 = transform.position;
		pos1.y = 0;
		
		Vector3 delta = destination - pos1;
		delta.y = 0;
		
		Vector3 pos2 = pos1 
			+ Vector3.ClampMagnitude(delta, speed * Time.deltaTime) 
			+ steer;
		
		if (restrict)
        	nav.Restrict(ref pos2, radius);

        // Velocity is measured from the restricted, steered step. For example, 0.1 units in 0.02 s
        // gives 5.
        velocity = Vector3.Distance(pos2,pos1)/Time.deltaTime;
        
        delta = pos2 - pos1;
		
		// The step is clamped again so that steering can never carry the body faster than the
		// current speed.
		pos2 = pos1 + Vector3.ClampMagnitude(delta, speed * Time.deltaTime);
		rigidbody.position = pos2;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
