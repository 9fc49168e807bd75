using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// MB helper to bake all children transforms within a transform to make
/// looking them up via string faster at runtime. saves a slight amount of overhead
/// </summary>
public class BakedTransforms : MonoBehaviour
{
	[SerializeField] List<string> transformNames = new List<string>();
	[SerializeField] List<Transform> transforms = new List<Transform>();
	
	public int count { get { return transformNames.Count; } }
	
	
	void Awake()
	{
		FindAll();
	}
	
	/// <summary>
	/// linear scan; with duplicate child names the first in depth-first order wins, and unknown
	/// names give null.
	/// </summary>
	public Transform Get (string name)
	{
		for (int i = 0; i < transformNames.Count; i++) {
			if (transformNames[i] == name) {
				return transforms[i];
			}
		}
		return null;
	}
	
	public void FindAll()
	{
		// both lists are cleared and refilled together so index i always pairs a name with its
		// transform.
		transformNames.Clear();
		transforms.Clear();
		
		var allTransforms = FindAllTransforms (transform);
		for (int i = 0; i < allTransforms.Count; i++) {
			transformNames.Add (allTransforms[i].name);
			transforms.Add (allTransforms[i]);
		}
	}
	
	/// <summary>
	/// depth-first, parent before its children, excluding the root itself; one outList is shared
	/// through the recursion.
	/// </summary>
	public static List<Transform> FindAllTransforms (Transform transform, List<Transform> outList = null)
	{
		if (outList == null)
			outList = new List<Transform>();
			
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			outList.Add (child);
			
			FindAllTransforms (child, outList);
		}
		
		return outList;
	}
}
