/*
 * Two modes for navigation hints: keep searching, or use only hinted triangles.
 */
using UnityEngine;

public enum NavHintType{KeepSearching, OnlyHintedTris}
