/*
 * Activates one random alien from the array at random intervals between popOutTimeMin and
 * popOutTimeMax seconds.
 */
using UnityEngine;

public class OverworldAliens : MonoBehaviour
{
	[SerializeField]
	private GameObject[] aliens;
	private float nextPopOutTime;
	[SerializeField]
	private float popOutTimeMin = 3f;
	[SerializeField]
	private float popOutTimeMax = 10f;

	void Awake()
	{
		// The first appearance waits the full maximum.
		nextPopOutTime = Time.time + popOutTimeMax;
	}

	void Update()
	{
		if (Time.time > nextPopOutTime)
		{
			nextPopOutTime = Time.time + Random.Range(popOutTimeMin, popOutTimeMax);
			aliens[Random.Range(0, aliens.Length)].SetActive(true);
		}
	}
}
