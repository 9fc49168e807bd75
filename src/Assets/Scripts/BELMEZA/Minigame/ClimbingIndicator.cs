/*
 * Tap target shown over a climbing spot. Show makes it active and tappable and restarts its
 * animator. The per-minigame update looks for a left click over its circle collider that isn't
 * over UI; the first such click plays Pop and a jump sound and fires OnClickedDelegate. It hides
 * itself when OnTapAnimOver is called.
 */
using UnityEngine;
using BELMEZA.Minigame;

namespace BELMEZA.Minigame
{
	[RequireComponent(typeof(CircleCollider2D))]
	public class ClimbingIndicator : MinigameEventListener
	{
		public System.Action OnClickedDelegate  { get; set; }
		[SerializeField] Animator anim;
		bool tappable;
		CircleCollider2D myCollider;
		/// <summary>
		/// Must be assigned before a tap is checked, since it converts the mouse position into
		/// world space.
		/// </summary>
		internal TouchCamera touchCamera;

		protected override void Awake ()
		{
			base.Awake ();
			myCollider = GetComponent<CircleCollider2D> ();
		}

		public void Show ()
		{
			tappable = true;
			gameObject.SetActive (true);
			anim.Rebind ();
		}

		public void Hide ()
		{
			gameObject.SetActive (false);
		}

		private void MinigameUpdate ()
		{
			if (!tappable)
				return;

			if (Input.GetMouseButtonDown (0) && myCollider.OverlapPoint (touchCamera.Get3DPos(Input.mousePosition)) && !ExtensionMethods.IsOverUI())
			{
				Tapped ();
			}
		}

		protected void Tapped ()
		{
			anim.SetTrigger ("Pop");
			tappable = false;
			AudioController.Play ("Climbing_Jump");
			if (OnClickedDelegate != null)
			{
				OnClickedDelegate ();
			}
		}

		public void OnTapAnimOver ()
		{
			Hide ();
		}

		public override System.Action GetMinigameUpdate ()
		{
			return MinigameUpdate;
		}

	}
}
