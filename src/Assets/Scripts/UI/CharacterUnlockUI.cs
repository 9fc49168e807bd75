/*
 * Looks up a character definition by its serialized id, then shows it as locked or unlocked by
 * setting the animator's "Unlocked" flag and tinting the SVG renderer grey or white.
 */
using UnityEngine;
using SVGImporter;


public class CharacterUnlockUI : MonoBehaviour
{
	[SerializeField] string id;
	[SerializeField] Animator animator;
	[SerializeField] SVGRenderer renderer;
	CharacterDef def;
	
	
	public void Init()
	{
		def = Defs.characters.Get(id);
		if (def == null)
		{
			Debug.LogError(string.Format("failed to find character unlock ui id '{0}'", id));
		}
		
		var unlocked = Unlockables.character.IsUnlocked(def, false);
		animator.SetBool("Unlocked", unlocked);
		
		if (!unlocked)
		{
			// Locked characters get a grey tint with full lightness.
			renderer.color = new Color(0.44f,0.44f,0.44f,1.0f);
			renderer.lightness = 1.0f;
		}
		else
		{
			renderer.color = Color.white;
			renderer.lightness = 0.0f;
		}
	}
}
