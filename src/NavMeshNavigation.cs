/*
 * Finds paths over a triangle NavMesh. Navigate finds the triangles holding this object and the
 * destination, trying a radius-inflated test first and then radius 0. When the triangles differ,
 * it asks the mesh for the next triangle on the path and aims at a point on the edge they share,
 * pushed just past that edge. Restrict raycasts a proposed move through the mesh and, when a wall
 * is hit, slides the move along it. triID, destID and current_tri_hint carry the triangle lookups
 * from one call to the next.
 */
using UnityEngine;
using System;

public class NavMeshNavigation : Navigation {
	
	public Movement movement;
	
	int triID;
    private int destID;
	
	public NavMesh CurNavMesh;
	private int[] edgePoints = new int[2];
	
	void Start()
	{
		// Start runs after Awake, so CurNavMesh is already set when triID is reset to "unknown".
		triID = -1;
		movement = GetComponent<Movement>();
	}
	
	const string should_not_get_here = "this shouldn't get here";
	
	public int TriID
	{
		get{return triID;}
		set{triID = value;}
	}
	
	void Awake()
	{
		CurNavMesh = Static.NavMeshDispenser.mesh; 
	}

	public override bool Restrict(ref Vector3 destination, float radius)
	{
		
		// Restrict Position
        triID = current_tri_hint = CurNavMesh.GetTriangleIDWithPoint(
            transform.position, 
            radius,
            current_tri_hint);

        // When the current position is on no triangle, the proposed destination is left unchanged.
        if (triID == -1)
        {
            return false;
        }
		//record position
		Vector3 from = transform.position;
		
		// calculate direction/relative destination (ray2)
		Vector3 relative_destination = destination - from;
		relative_destination.y = 0;
		
		float epsilon = 0.001f;
		
		// Moves shorter than 0.001 snap to the current position and count as restricted.
		if (relative_destination.magnitude < epsilon)
		{
			destination = from;
			
			return true;
		}
		
		Ray ray2 = new Ray(from, relative_destination);
		
		Tuple<Vector3,Vector3> hitInfo;
		int endTri;
		Vector3 point = CurNavMesh.Raycast(ray2,out hitInfo,radius,triID,out endTri);
		
		Vector3 restricted_relative_dest = point - from;
		
		// The hit point is pulled back by epsilon so the body stops just short of the edge. Max
		// keeps a hit closer than epsilon at length 0 instead of reversing it.
		restricted_relative_dest = restricted_relative_dest.normalized*Mathf.Max(0,restricted_relative_dest.magnitude-epsilon);
		if ( restricted_relative_dest.magnitude < relative_destination.magnitude)
		{
            destination = from+restricted_relative_dest;
			// The vertical plane through the hit edge gives the wall normal. Removing that normal
			// from the blocked remainder leaves the part of the move that slides along the wall.
			Plane plane = new Plane(hitInfo.Item1,hitInfo.Item2, hitInfo.Item1+Vector3.up);
			
			Vector3 relativeToPlane = relative_destination - restricted_relative_dest;
			
			Vector3 newtarget = destination + Vector3.Exclude(plane.normal,relativeToPlane);
			
			// The slid point is accepted only if it lies in the triangle where the ray ended.
			if (CurNavMesh.GetTriangleIDWithPoint(newtarget,radius, endTri, NavHintType.OnlyHintedTris) != -1)
			{
				destination = newtarget;
				return true;
			}
			else if (CurNavMesh.GetTriangleIDWithPoint(destination,radius,endTri) == -1)
			{
				destination = transform.position;
				Debug.LogError(should_not_get_here, this);
				return true;
			}
			else
			{
				return false;
			}
		}
		return false;
	}
	
	
	public override Target Navigate(Vector3 destination, float radius, int dest_hint)
	{	
        // A negative hint falls back to the destination triangle found on the previous call.
        if (dest_hint < 0) dest_hint = destID;
        
		Vector3 target = destination;
		
		int tri1 = CurNavMesh.GetTriangleIDWithPoint(
            transform.position,
            radius,
            current_tri_hint);
		// When the radius-inflated test fails, for example near a narrow edge, the point is tested
		// again at radius 0.
		triID = (tri1 != -1)? tri1 : CurNavMesh.GetTriangleIDWithPoint(
            transform.position,
            0,
            triID);
		
		int tri2 = CurNavMesh.GetTriangleIDWithPoint(
            destination, 
            radius, 
            dest_hint);
        destID = (tri2 == -1)? CurNavMesh.GetTriangleIDWithPoint(
            destination, 
            0,
            dest_hint) : tri2;
		
		current_tri_hint = triID;
		
		if (triID == -1)
		{
            Debug.Log(gameObject);
			return null;
		}
		
		if (destID == -1)
		{
			return null;
		}

		if (triID != destID)
		{
			NavTriangle currentTri = CurNavMesh.GetTriangleWithID(triID);
			
			// the next triangle in the path
			int nextTriID = CurNavMesh.LookupNextTriangleAlongPath(triID, destID);
			// With no path, the method returns null, and Movement then skips the move for this
			// step.
			if (nextTriID == -1)
			{
				return null;
			}

            Debug.DrawLine(transform.position, CurNavMesh.GetTriangleWithID(nextTriID).GetCenter(radius), Color.green);
			// get the shared edge of these two triangles
			if (currentTri.SharedCorners(nextTriID, edgePoints) == null)
			{
				Debug.LogError("no shared edges");
			}
			else
			{
				Vector3 curvert = CurNavMesh.GetVert(edgePoints[0], radius);
				Vector3 nextvert = CurNavMesh.GetVert(edgePoints[1], radius);
				
				float tolerance = 0.05f;
				
				Plane plane = new Plane(
					curvert,
					nextvert,
					curvert+Vector3.up);
				
				Ray ray = new Ray(transform.position, 
					destination-transform.position);
				
				float rayHit = 0;
				Vector3 closestPoint;

				// The crossing is where the straight line to the destination meets the shared
				// edge's vertical plane. If the ray misses that plane, the edge endpoint nearer
				// the destination is used instead.
				if (plane.Raycast(ray,out rayHit))
				{
					closestPoint = ray.GetPoint(rayHit);
				}
				else
				{
					float curVertDistance = Vector3.Distance(curvert,destination);
					
					float nextVertDistance = Vector3.Distance(nextvert,destination);
					
					if (curVertDistance < nextVertDistance) 
					{
						closestPoint = curvert;
					} else 
					{
						closestPoint = nextvert;
					}
					
				}
				bool pastCurVert = false;
				bool pastNextVert = false;
				
				// If the point lies within tolerance of an endpoint or beyond it, it is moved 0.05
				// inward from that end once and checked again. If both ends are flagged, which
				// happens on an edge shorter than twice the tolerance, the midpoint is used. The
				// flags are never cleared.
				bool placed = false;
				// Push in from the edge's ends while the point lies outside the shared edge.
				while (true)
				{
					if ( curvert.XZDistance(closestPoint) < tolerance || Vector3.Dot(nextvert-curvert, closestPoint-curvert)<0) 
					{
						pastCurVert = true;
					}
					
					if ( nextvert.XZDistance(closestPoint) < tolerance || Vector3.Dot(curvert-nextvert, closestPoint-nextvert)<0) 
					{
						pastNextVert = true;
					}
					
	                if (pastCurVert && pastNextVert)
	                {
	                    closestPoint = Vector3.Lerp(curvert, nextvert, 0.5f);
	                }
	                else if (pastCurVert && !placed)
	                {
	                    closestPoint = curvert + (nextvert-curvert).normalized * tolerance;

	                    placed = true;
	                    continue;
	                }
	                else if(pastNextVert && !placed)
	                {
	                    closestPoint = nextvert + (curvert-nextvert).normalized * tolerance;
	                    placed = true;
	                    continue;
	                }
					break;
				}
				
				target = closestPoint;
				
				Debug.DrawLine(transform.position,closestPoint,Color.blue);
                Vector3 delta = (target - transform.position).normalized;

                // delta is normalized, so its squared length is 1 unless the target sits exactly
                // on this object. In the normal case the target is pushed 1 unit further along the
                // approach, so the mover goes through the edge rather than stopping at it.
                if (delta.sqrMagnitude > 0.5f)
                {
                    target += (target - transform.position).normalized;
                }
                else
                {
                    // In the degenerate case the target is pushed 0.01 along the edge normal, away
                    // from the current triangle's center.
                    float sector = Mathf.Sign(Vector3.Dot(plane.normal,closestPoint-currentTri.Center));
                    target += plane.normal*0.01f*sector;
                }
            }
		}
		else
		{
			target = destination;
		}

		Debug.DrawLine(transform.position, target, Color.white);

		// The Vector3 is converted implicitly to a Target.
		return target;
	}
	
}
