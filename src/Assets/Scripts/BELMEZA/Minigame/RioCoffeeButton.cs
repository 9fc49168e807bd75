/*
 * Coffee-machine button that completes on its first interaction, resets its frame animator to
 * frame 0, and reports complete from then on.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
	public class RioCoffeeButton : TouchableObject, ICompletable
	{

		[SerializeField] SVGImporter.SVGFrameAnimator animator;
		bool complete = false;

		override protected void OnInteract ()
		{
			base.OnInteract ();
			animator.frameIndex = 0;
			complete = true;
		}

		public bool IsComplete ()
		{
			return complete;
		}
	}
}
