/*
 * Sets render queue 3002 on the materials of this object's child renderers, so they draw after the
 * standard transparent queue of 3000.
 */
using UnityEngine;

public class ObscurableRenderedObject : MonoBehaviour
{
	private void Start()
	{
		var rens = GetComponentsInChildren<Renderer>();

		foreach (var ren in rens)
		{
			ren.material.renderQueue = 3002;
		}
	}
}
