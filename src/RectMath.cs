/*
 * Value-type helpers for placing rectangles and points. They shift and scale rects, blend between
 * them, map points into or out of a rect's space, and build rects from an anchor point or a
 * corner. They also merge many rects into one bounding box, and every method returns a changed
 * copy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RectMath
{
	public static Rect	Translate (this Rect r, Vector2 v)
	{
		return Translate (r, v.x, v.y);
	}

	public static Rect	Translate (this Rect r, float x, float y)
	{
		r.x += x;
		r.y += y;
		return r;
	}

	public static Rect	Scale (this Rect r, Vector2 v)
	{
		return Scale (r, v.x, v.y);
	}

	public static Rect	Scale (this Rect r, float s)
	{
		return Scale (r, s, s);
	}

	public static Rect	Scale (this Rect r, float x, float y)
	{
		r.width *= x;
		r.height *= y;
		return r;
	}

	public static Rect	Lerp (Rect a, Rect b, float t)
	{
		return new Rect (Mathf.Lerp (a.x, b.x, t),
			Mathf.Lerp (a.y, b.y, t),
			Mathf.Lerp (a.width, b.width, t),
			Mathf.Lerp (a.height, b.height, t));
	}

	/// <summary>
	/// t from 0 to 1 spans all rects in order: with three rects and t = 0.75, t·2 = 1.5 gives i =
	/// 1, s = 0.5, halfway between rs[1] and rs[2].
	/// </summary>
	public static Rect	Lerp (float t, params Rect[] rs)
	{
		int i = (int)(t * (rs.Length - 1));
		float s = Mathf.Repeat (t * (rs.Length - 1), 1);
		if (i < 0) {
			return (rs.Length > 0) ? rs [0] : new Rect ();
		} else if (i >= rs.Length - 1) {
			return (rs.Length > 0) ? rs [rs.Length - 1] : new Rect ();
		}
		return Lerp (rs [i], rs [i + 1], s);
	}

	public static Rect	InverseTransformBy (this Rect r, Rect transform, bool translate)
	{
		transform.x *= -1 / transform.width;
		transform.y *= -1 / transform.height;
		transform.width = 1 / transform.width;
		transform.height = 1 / transform.height;
		return TransformBy (r, transform, translate);
	}

	/// <summary>
	/// Size and position are both multiplied by the transform's size, then its offset is added if
	/// asked: r (1,1,2,2) with transform (10,20,3,4) gives (13,24,6,8).
	/// </summary>
	public static Rect	TransformBy (this Rect r, Rect transform, bool translate)
	{
		r = Scale (r, transform.width, transform.height);
		r.x *= transform.width;
		r.y *= transform.height;
		if (translate) {
			r.x += transform.x;
			r.y += transform.y;
		}
		return r;
	}

	/// <summary>
	/// An index of 0 picks the min edge on that axis, any other value the max edge.
	/// </summary>
	public static Vector2	Corner (this Rect r, int i, int j)
	{
		return new Vector2 () {
			x = i == 0 ? r.xMin : r.xMax
				,
			y = j == 0 ? r.yMin : r.yMax
		};
	}

	/// <summary>
	/// Maps a point given in 0..1 units of the rect onto its absolute position, so (0,0) becomes
	/// the rect's min corner and (1,1) its max corner.
	/// </summary>
	public static Vector2	TransformBy (this Vector2 v, Rect space)
	{
		v.x = v.x * space.width + space.xMin;
		v.y = v.y * space.height + space.yMin;
		return v;
	}

	public static Vector2	InverseTransformBy (this Vector2 v, Rect space)
	{
		v.x = (v.x - space.x) / space.width;
		v.y = (v.y - space.y) / space.height;
		return v;
	}

	public static Vector2	GetPosition (this Rect r, TextAnchor anchor)
	{
		// TextAnchor values run in rows of three, so the value modulo 3 gives the column and the
		// value divided by 3 gives the row, each scaled to 0, 0.5 or 1. MiddleCenter (4) gives
		// (0.5, 0.5), the centre, and the upper row maps to yMin.
		int xpos = (int)anchor % 3;
		int ypos = (int)anchor / 3;
		Vector2 pos = new Vector2 (xpos / 2f, ypos / 2f);
		return pos.TransformBy (r);
	}
	
	public static Vector2	CenterPoint (this Rect r)
	{
		return new Vector2 (
			r.x + r.width / 2,
			r.y + r.height / 2);
	}

	/// <summary>
	/// The anchor fractions say where the point sits inside the rect: 0 puts it on the min edge, 1
	/// on the max edge.
	/// </summary>
	public static Rect ToRect (this Vector2 point, float width, float height, float xanchor, float yanchor)
	{
		return new Rect () {
			xMin = point.x - width * xanchor,
			xMax = point.x + width * (1 - xanchor),
			yMin = point.y - height * yanchor,
			yMax = point.y + height * (1 - yanchor)
		
		};
	}

	public static Rect ToRect (this Vector2 point, float width, float height, TextAnchor anchor)
	{
		int xpos = (int)anchor % 3;		
		int ypos = (int)anchor / 3;
		return point.ToRect (width, height, xpos / 2f, ypos / 2f);
	}

	/// <summary>
	/// A negative width or height extends the rect the other way from the corner, and min/max keep
	/// the result well-formed.
	/// </summary>
	public static Rect CornerToRect (this Vector2 corner, float width, float height)
	{
		return new Rect () {
			xMin = Mathf.Min (corner.x, corner.x + width),
			xMax = Mathf.Max (corner.x, corner.x + width),
			yMin = Mathf.Min (corner.y, corner.y + height),
			yMax = Mathf.Max (corner.y, corner.y + height)
		};
	}
	
	
	/// <summary>
	/// With no rects, the min values stay +Infinity and the max values stay -Infinity in the
	/// returned rect.
	/// </summary>
	public static Rect Bounds (this IEnumerable<Rect> rects)
	{
		float minx = Mathf.Infinity;
		float miny = Mathf.Infinity;
		float maxx = Mathf.NegativeInfinity;
		float maxy = Mathf.NegativeInfinity;
		foreach (Rect r in rects) {
			minx = Mathf.Min (r.xMin, minx);
			miny = Mathf.Min (r.yMin, miny);
			
			maxx = Mathf.Max (r.xMax, maxx);
			maxy = Mathf.Max (r.yMax, maxy);
		}
		return new Rect () {
			xMin = minx,
			yMin = miny,
			xMax = maxx,
			yMax = maxy
		};
		
	}
}
