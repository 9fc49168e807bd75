/*
 * Runs callbacks on a later frame. OnNextUnityUpdate queues a callback, LateUpdate moves the queue
 * into the run list, and the next Update runs and clears that list. Example: a callback queued
 * during frame N's Update runs in frame N+1's Update. Callbacks queued while others run wait for a
 * later frame.
 */
using System.Collections.Generic;

using UnityEngine;

namespace UPS
{
// Simple event broadcaster
public class Dispatcher : MonoBehaviour
{
	public delegate void OnUnityUpdateF();

	private List<OnUnityUpdateF> nextUpdateListeners;
	private List<OnUnityUpdateF> queuedListeners;

	public static Dispatcher Instance
	{
		get
		{
			if (instance == null)
			{
				// Created lazily on first access; Awake runs during AddComponent, so both lists
				// exist before OnNextUnityUpdate is called.
				instance = new GameObject ("Dispatcher").AddComponent<Dispatcher> ();
			}
			return instance;
		}
	}

	// Use this for initialization
	private void Awake()
	{
		nextUpdateListeners = new List<OnUnityUpdateF> ();
		queuedListeners = new List<OnUnityUpdateF> ();
	}

	public void OnNextUnityUpdate(OnUnityUpdateF onUpdate)
	{
		queuedListeners.Add (onUpdate);
	}

	// Update is called once per frame
	private void Update()
	{
		if (nextUpdateListeners.Count > 0)
		{
			for (int i = 0; i < nextUpdateListeners.Count; ++i)
			{
				// Callbacks queued from here go into queuedListeners, so this list does not change
				// while it is being run.
				nextUpdateListeners [i] ();
			}
			nextUpdateListeners.Clear ();
		}
	}

	private void LateUpdate()
	{
		if (queuedListeners.Count > 0)
		{
			nextUpdateListeners.AddRange(queuedListeners);
			queuedListeners.Clear ();
		}
	}

	private static Dispatcher instance = null;
}
}
