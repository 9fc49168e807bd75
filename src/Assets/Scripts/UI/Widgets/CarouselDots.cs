/*
 * Shows one dot per carousel item and colours the dot for the current index. Dots are spawned only
 * when there is more than one item. Update respawns them whenever numItems changes. The dot row's
 * parent is shown or hidden whenever the carousel is enabled or disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Carousel))]
public class CarouselDots : MonoBehaviour {

    /// <summary>
    /// kSpacing is declared here but is not read in this class.
    /// </summary>
    public const float kSpacing = 40.0f;

    public Transform parent;
    public GameObject dotPrefab;

    public Color activeColor;
    public Color inactiveColor;

    private Carousel carousel;
    private int lastNumItems;

    private List<Image> dots = new List<Image>();

    void Awake() {
        carousel = GetComponent<Carousel>();
        lastNumItems = carousel.numItems;
        // Awake depends on the Carousel component being present, which RequireComponent ensures.
        // It also reads numItems, so the count should be set before this runs.
        Spawn();

        carousel.onEnable += (enabled) => {
            parent.gameObject.SetActive(enabled);
        };
    }

    public void Spawn() {
        // Cleanup
        for(int i = 0; i < dots.Count; ++i) {
            Object.Destroy(dots[i].gameObject);
        }
        dots.Clear();

        // Spawn new
        int numItems = carousel.numItems;
        // A single item, or none, gets no dots, because a one-dot indicator tells nothing.
        if(numItems > 1) {
            for(int i = 0; i < numItems; ++i) {
                var dot = GameObject.Instantiate(dotPrefab);
                dot.transform.SetParent(parent, false);
                dots.Add(dot.GetComponent<Image>());
            }
        }
    }

    // Update
    void Update() {
        // Respawn?
        if(lastNumItems != carousel.numItems) {
            lastNumItems = carousel.numItems;
            Spawn();
        }

        // Update dot colors.
        for(int i = 0; i < dots.Count; ++i) {
            // currentIndex rounds the live scroll position, so the highlight moves to the next dot
            // once the scroll passes halfway between items.
            bool active = i == carousel.currentIndex;
            dots[i].color = active ? activeColor : inactiveColor;
        }
    }
}
