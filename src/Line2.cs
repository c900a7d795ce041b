using UnityEngine;


// Warning: This class will struggle with lines that have an infinite slope.  This is a gameplay file, and will only be looking at falls - meaning it shouldn't have infinite slope.
public class Line2
{
	public Line2(Vector2 p1, Vector2 p2)
	{
		M = GetSlopeFromComponents(p1.x, p1.y,
		                           p2.x, p2.y);
		
		B = GetInterceptFromPointAndSlope(p1.x, p1.y, M);		
	}

	public Line2(Vector3 p1, Vector3 p2)
	{
		M = GetSlopeFromComponents(p1.x, p1.z,
		                           p2.x, p2.z);
		
		B = GetInterceptFromPointAndSlope(p1.x, p1.z, M);		
	}
	
	public float M { get; private set; }
	public float B { get; private set; }
	
	public bool Intersects(Line2 otherLine)
	{
		return M - otherLine.M != 0;
	}
	
	public Vector2 IntersectionAt(Line2 otherLine)
	{
		// Assumes lines do intersect
		Vector2 intersection = new Vector2(0,0);

		float divisor = M - otherLine.M;
		if(divisor != 0)
		{
			float interceptDifference = otherLine.B - B;
			float intersectX = interceptDifference/divisor;
			float intersectY = GetY(intersectX);
			intersection = new Vector2(intersectX, intersectY);
		}
		
		return intersection;
	}
	
	public float GetY(float x)
	{
		return this.M * x + B;
	}
	
	float GetSlopeFromComponents(float x1, float y1,
	                             float x2, float y2)
	{
		return (y2-y1) / (x2-x1);
	}
	
	float GetInterceptFromPointAndSlope(float x, float y,
	                                    float m)
	{
		return y - m*x;
	}
}
