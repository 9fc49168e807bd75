/*
 * Manages stacked, full-screen tap-catching overlays for UI. DarkenatorUI is a singleton created
 * on first access: it loads the overlay prefab and keeps a list used as a stack. Push instantiates
 * an overlay under PanelManager's uiParent. Pop and Clear remove overlays from the top, and
 * Destroy removes a chosen one. Each DarkenatorItemUI gives its overlay its own override-sorting
 * canvas at the requested order, plus a Button that forwards clicks to onPressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DarkenatorItemUI : MonoBehaviour {

	public delegate void OnPressedF();

	public OnPressedF onPressed;

	public Canvas canvas { get; private set; }
	public Button button { get; private set; }

    public void Init(int sortingOrder) {
		canvas = GetComponent<Canvas>();
        // A Canvas already on the prefab is reused. Otherwise one is added, so the sorting order
        // can be set per overlay.
        if(canvas == null) {
            canvas = gameObject.AddComponent<Canvas>();
        }
		canvas.overrideSorting = true;
		canvas.sortingOrder = sortingOrder;
		canvas.sortingLayerName = "UI";

		// The raycaster lets this separately sorted canvas receive clicks for the Button.
		gameObject.AddComponent<GraphicRaycaster>();

		button = gameObject.AddComponent<Button>();
		button.onClick.AddListener(OnPressed);
    }

	void OnPressed() {
		if(onPressed != null) {
			onPressed();
		}
	}

    public void Destroy() {
        // This goes through DarkenatorUI so the overlay is also taken off the stack, not just
        // destroyed.
        DarkenatorUI.Instance.Destroy(gameObject);
    }

	void OnDestroy() {
		button.onClick.RemoveListener(OnPressed);
	}

	public void SetAlpha(float a) {
		// Only the first Image found on this object or its children gets the new alpha.
		var image = GetComponentInChildren<Image>();
		if(image == null) {
			return;
		}
		Color c = image.color;
		c.a = a;
		image.color = c;
	}
}

public class DarkenatorUI : MonoBehaviour {
    private static DarkenatorUI instance = null;

    private GameObject prefab;
    private List<DarkenatorItemUI> stack = new List<DarkenatorItemUI>();
    
    public static DarkenatorUI Instance {
        get {
            if(instance == null) {
                // AddComponent runs Awake at once, so the prefab is loaded before the first Push.
                instance = new GameObject("DarkenatorUI").AddComponent<DarkenatorUI>();
            }

            return instance;
        }
    }

    void Awake() {
        prefab = Resources.Load<GameObject>("UI/Darkenator");
    }

    public DarkenatorItemUI Push(int sortingOrder = 0) {
        var go = Instantiate(prefab, PanelManager.Instance.uiParent);
        var darkenator = go.AddComponent<DarkenatorItemUI>();
		darkenator.Init(sortingOrder);
        // The newest overlay is last in the list. Pop and Clear work from that end.
        stack.Add(darkenator);

        return darkenator;
    }

    public DarkenatorItemUI Pop() {
        // Returning null when empty is what ends the loop in Clear.
        if(stack.Count == 0) {
            return null;
        }

		// Remove from stack.
        var darkenator = stack[stack.Count - 1];
        stack.RemoveAt(stack.Count - 1);

		// Destroy.
		Object.Destroy(darkenator.gameObject);

		return darkenator;
    }

	public void Clear() {
		while(Pop() != null) ;
	}

    public void Destroy(DarkenatorItemUI darkenator) {
        // Inside this class, Destroy with a GameObject resolves to the overload below, not
        // Object.Destroy, so the overlay is also removed from the stack.
        Destroy(darkenator.gameObject);
    }

    public void Destroy(GameObject darkenator) {
        for(int i = 0; i < stack.Count; ++i) {
            if(stack[i].gameObject == darkenator) {
				// Object.Destroy is named explicitly because a plain Destroy call here would
				// resolve to this same overload. Only the first match is removed, and an object
				// not on the stack is left untouched.
				Object.Destroy(stack[i].gameObject);
				stack.RemoveAt(i);
                break;
            }
        }
    }
}
