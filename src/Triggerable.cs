/*
 * Interface for objects that report through one boolean method whether they have been triggered.
 */
using UnityEngine;

public interface Triggerable
{
	bool Triggered();

}
