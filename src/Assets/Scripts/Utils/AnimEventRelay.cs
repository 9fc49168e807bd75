// The game's own AnimEventRelay (absent from the scripts): relays animation events to registered callbacks.
using System.Collections.Generic;
using UnityEngine;

public enum AnimationRelayEvents
{
	IntroFinished,
	OutroFinished,
	GameFailed,
	GameSucceeded,
	ShowOutro,
	FasterFinished
}

public delegate void AnimRelayDelegate();

/// <summary>
/// Receives the animation events named after AnimationRelayEvents and calls every callback registered for that event
/// </summary>
public class AnimEventRelay : MonoBehaviour
{
	Dictionary<AnimationRelayEvents, List<AnimRelayDelegate>> callbacks = new Dictionary<AnimationRelayEvents, List<AnimRelayDelegate>>();

	public void RegisterCallback (AnimRelayDelegate callback, AnimationRelayEvents relayEvent)
	{
		List<AnimRelayDelegate> eventCallbacks;
		if (!callbacks.TryGetValue (relayEvent, out eventCallbacks)) {
			eventCallbacks = new List<AnimRelayDelegate>();
			callbacks.Add (relayEvent, eventCallbacks);
		}

		// Owners register again on every state change, keep each callback once
		if (!eventCallbacks.Contains (callback)) {
			eventCallbacks.Add (callback);
		}
	}

	void Relay (AnimationRelayEvents relayEvent)
	{
		List<AnimRelayDelegate> eventCallbacks;
		if (callbacks.TryGetValue (relayEvent, out eventCallbacks)) {
			foreach (AnimRelayDelegate callback in eventCallbacks.ToArray()) {
				callback();
			}
		}
	}

	// Animation events
	public void IntroFinished ()
	{
		Relay (AnimationRelayEvents.IntroFinished);
	}

	public void OutroFinished ()
	{
		Relay (AnimationRelayEvents.OutroFinished);
	}

	public void GameFailed ()
	{
		Relay (AnimationRelayEvents.GameFailed);
	}

	public void GameSucceeded ()
	{
		Relay (AnimationRelayEvents.GameSucceeded);
	}

	public void ShowOutro ()
	{
		Relay (AnimationRelayEvents.ShowOutro);
	}

	public void FasterFinished ()
	{
		Relay (AnimationRelayEvents.FasterFinished);
	}
}
