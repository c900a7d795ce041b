/*
 * Enumerates spline options for wrapping, orientation, and how end points are set.
 */
using UnityEngine;

public enum eWrapMode { ONCE, LOOP }
public enum eOrientationMode { NODE, TANGENT }
public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT }
