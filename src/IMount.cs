/*
 * Lets a component expose a Mount through a read-only property.
 */
using UnityEngine;

public interface IMount {
	Mount MountReference {get;}
}
