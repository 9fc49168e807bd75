using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// this objects sole purpose in life is to receive animation events and listen for them
/// </summary>
public class AnimEventListener : MonoBehaviour
{
	Dictionary<string, System.Action> listeners = new Dictionary<string, System.Action>();
	
	public void Listen (string listenerName, System.Action action)
	{
		// Dictionary.Add throws on a duplicate name, so call Reset before registering the same
		// name again.
		listeners.Add (listenerName, action);
	}
	
	public void Dispatch (string listenerName)
	{
		System.Action action;
		// names with no listener are silently ignored.
		if (listeners.TryGetValue (listenerName, out action)) {
			action();
		}
	}
	
	public void Reset ()
	{
		listeners.Clear();
	}
}
