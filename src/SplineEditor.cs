/*
 * An empty component that declares no members.
 */
using UnityEngine;
using Curves;
using Laser;
using System.Reactive.Linq;

public class SplineEditor : MonoBehaviour {
}
