/*
 * Destroys the GameObject it is attached to as soon as it wakes.
 */
using UnityEngine;

public class iPhoneXVignette : MonoBehaviour
{
	public GameObject landscapeVig;
	public GameObject portraitVig;

	void Awake()
	{
		Destroy(this.gameObject);
	}
}
