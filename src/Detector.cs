/*
 * A trigger that reports what is next to it: Adjacent gives one inner stream per collider that
 * enters, which yields that collider and completes when it leaves.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using UnityEngine;

public class Detector : MonoBehaviour
{
	readonly Subject<IObservable<Collider>> adjacent = new Subject<IObservable<Collider>>();
	readonly Dictionary<Collider, Subject<Collider>> present = new Dictionary<Collider, Subject<Collider>>();

	public IObservable<IObservable<Collider>> Adjacent { get { return adjacent; } }

	void OnTriggerEnter(Collider c)
	{
		if (present.ContainsKey(c))
			return;
		Subject<Collider> contact = new Subject<Collider>();
		present[c] = contact;
		adjacent.OnNext(contact);
		contact.OnNext(c);
	}

	void OnTriggerExit(Collider c)
	{
		Subject<Collider> contact;
		if (!present.TryGetValue(c, out contact))
			return;
		present.Remove(c);
		contact.OnCompleted();
	}
}
