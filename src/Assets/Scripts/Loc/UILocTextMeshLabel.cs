using TMPro;
using TMPro.Examples;
using UnityEngine;

/// <summary>
/// Uses the TMP_Text component on this game object to set its localized label
/// whenever this game object is enabled.
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class UILocTextMeshLabel : MonoBehaviour
{
    /// <summary>
    /// Grab and cache the TMP_FontAsset font type. localizations that vary font type
    /// will want to have this information in the future.
    /// </summary>
    public TMP_FontAsset DefaultFont { get; private set; }

    /// <summary>
    /// Grab and cache the TMP_Text mesh so it doesn't have to be Get'd each time
    /// the text needs to be changed. The weird pattern here is caching a pointer to the
    /// text mesh and setting it as a property. It might make more senes to have this 
    /// component on the same object as the TMP_Text Mesh.
    /// </summary>
    public TMP_Text TextMesh { get; private set; }

    /// <summary>
    /// Grab and cache the WarpedMesh so it doesn't have to be Get'd each time
    /// the text needs to be changed. The weird pattern here is caching a pointer to the
    /// text mesh and setting it as a property. It might make more senes to have this 
    /// component on the same object as the TMP_Text Mesh.
    /// </summary>
    public WarpTextExample WarpedMesh { get; private set; }

    /// <summary>
    /// Category and englishText together form the lookup key passed to LocManager.Get and SetText.
    /// </summary>
    public LocManager.Categories Category;                          //What area of localization does this text belong to?
    /// <summary>
    /// Captured in Awake before any per-language scaling, so every refresh can start over from this
    /// value.
    /// </summary>
    private float originalTextSize;                                 //A default size when not overriden by Unity Text templates.
    private float originalCurveSize;                                //Store a default warped size -- only applies to mesh based text.
    private bool hasBeenResized;                                    //has this TMP been resized based on language?

    [SerializeField]
    public LocManager.Languages[] sizingLanguages;                  //languages that need size percentages set, other than the default.
    [SerializeField]
    public float[] sizePercentages;                                 //what percentage does the default TMP size get multiplied by?
    [SerializeField]
    public float[] curvePercentages;                                //what percentages size does the default warp distortion get multiplied by?

    /// <summary>
    /// This is the lookup key, not the text shown. It is only taken from the prefab's text when
    /// empty, so text written straight to TextMesh later is not picked up.
    /// </summary>
    public string englishText = string.Empty;                       //the english text representation of this TMP component.
    /// <summary>
    /// Stops a second subscription when the label is enabled, disabled and enabled again, or when
    /// RegisterRefreshEvent is also called from outside.
    /// </summary>
    private bool registered;                                        //registered for refresh events on the singleton LocNotifier event.

    private void Awake()
    {
        //grab references to all of the important sub-components once on Awake
        TextMesh = GetComponent<TMP_Text>();
        // Optional. It is null when the object has no WarpTextExample, and every use below checks
        // for it.
        WarpedMesh = GetComponent<WarpTextExample>();

        originalTextSize = TextMesh.fontSize;           //cache the original basic text size
        DefaultFont = TextMesh.font;                    //cache the default TMP font.

        if (WarpedMesh)                                 //if we also have a warped text example, we'll want to cache that too.
        {
            originalCurveSize = WarpedMesh.CurveScale;
        }
    }

    /// <summary>
    /// Registers a single callback to the Localization Notifier Event singleton instance.
    /// </summary>
    /// <param name="notifier"></param>
    public void RegisterRefreshEvent(LocNotifier notifier)
    {
        // A null or destroyed notifier leaves registered false, so the next OnEnable tries again.
        if (!registered && notifier)
        {
            notifier.OnRefreshTextEvent += RefreshText;
            registered = true;
        }
    }

    private void OnEnable()
    {
        //if english text hasn't been initialized, use the incoming text from prefab
        if (string.IsNullOrEmpty(englishText))
        {
            // Must run before RefreshText so the first lookup has a key.
            englishText = TextMesh.text;
        }

        //localization notifier should be woken up on awake for singleton only instances.
        RegisterRefreshEvent(LocNotifier.instance);

        //force refresh on enable initially.
        RefreshText();
    }

    private void OnDisable()
    {
        //if we're in registered state, de-register the event callback on disable to avoid matching caches.
        if (registered)
        {
            LocNotifier.instance.OnRefreshTextEvent -= RefreshText;
            registered = false;
        }
    }

    /// <summary>
    /// Refreshes the localized text of this label and applies the per-language sizing.
    /// </summary>
    public void RefreshText()
    {
        //if this is called when locComponent is invalid, early out.
        if (!LocManager.Instance)
        {
            // This return also skips StartRoutine, so a warped label does not start its routine
            // until a LocManager exists.
            return;
        }

        //attempt to refresh this specific label component
        string locText;
        if (LocManager.Instance.Get(Category, englishText, out locText))
        {
            if (string.IsNullOrEmpty(locText))
            {
                locText = "[MISSING!]";
            }

            //this checks to make sure we have cached all of the important component
            //information by running awake again.
            if (TextMesh == null)
            {
                // Covers RefreshText being called before this component's own Awake has run, for
                // example by a notifier event.
                Awake();
            }

            //reset text size back to default
            if (TextMesh)
            {
                // Reset to the cached sizes before applying percentages. Otherwise each refresh
                // would multiply the previous result and the size would keep shrinking or growing.
                TextMesh.fontSize = originalTextSize;
            }

            //re-initialize the warped mesh curve to the default curve.
            if (WarpedMesh)
            {
                WarpedMesh.CurveScale = originalCurveSize;
            }

            //apply the text through the locmanager
            LocManager.Instance.SetText(this, Category, englishText);

            //iterate through languages that overload the default sizing for their text.
            for (int i = 0; i < sizingLanguages.Length; i++)
            {
                // Every matching entry applies, so a language listed twice has its percentages
                // multiplied together.
                if (sizingLanguages[i] == LocManager.Instance.CurrentLanguage)
                {
                    //percentages can also be calculated on a per language basis.
                    if (TextMesh && sizePercentages.IsValidIndex(i))
                    {
                        // The cast truncates. For example, 36 * 0.85 = 30.6 becomes 30.
                        TextMesh.fontSize = (int)(TextMesh.fontSize * sizePercentages[i]);
                    }

                    //percentages can also be calculated on a per language basis.
                    if (WarpedMesh && curvePercentages.IsValidIndex(i))
                    {
                        WarpedMesh.CurveScale *= curvePercentages[i];
                    }
                }
            }
        }
        else
        {
            // On a failed lookup, the text and sizes are left as they were, but the warp routine
            // below still starts.
            Debug.LogWarning(string.Format("Failed to find locale for '{0}' in category ({1}) on '{2}'",
                    englishText, Category, gameObject.name)
            );
        }

        //start the routine for text with special effects.
        if (WarpedMesh)
        {
            WarpedMesh.StartRoutine();
        }
    }

    /// <summary>
    /// Sets the text on the mesh and informs that it needs to be refreshed.
    /// </summary>
    /// <param name="text"></param>
    public void SetNewText(string text)
    {
        englishText = text;

        RefreshText();
    }
}
