/*
 * Shows one randomly chosen "faster" screen for the current language. The screen's FasterFinished
 * animation events close the panel. Show deactivates every screen and records the English entry as
 * a fallback before picking. Close only forgets the current screen, and the next Show hides it.
 */
using System;
using UnityEngine;

/// <summary>
/// Inspector pairing of a language with its candidate screens.
/// </summary>
[Serializable]
public class LanguageToObjectsWrapper
{
    public LocManager.Languages Language;
    public GameObject[] Screens;

    public LanguageToObjectsWrapper(LocManager.Languages _language, GameObject[] _screens)
    {
        Language = _language;
        Screens = _screens;
    }
}

/// <summary>
/// Inspector pairing of a language with a single object.
/// </summary>
[Serializable]
public class LanguageToObjectWrapper
{
    public LocManager.Languages Language;
    public GameObject Screens;

    public LanguageToObjectWrapper(LocManager.Languages _language, GameObject _screens)
    {
        Language = _language;
        Screens = _screens;
    }
}

public class FasterScreen : GameStateObject
{
    [SerializeField]
    LanguageToObjectsWrapper[] fasterScreens;
    /// <summary>
    /// Set during Show and used by GetRandomScreen when no entry matches the current language, so
    /// it depends on Show having run first.
    /// </summary>
    LanguageToObjectsWrapper englishFasterScreen;
    GameObject currentScreen;

    public override void Show(Action _finishedCallback)
    {
        base.Show(_finishedCallback);

        for (int i = 0; i < fasterScreens.Length; i++)
        {
            if (fasterScreens[i].Language == LocManager.Languages.ENGLISH)
            {
                englishFasterScreen = fasterScreens[i];
            }

            foreach (var _screen in fasterScreens[i].Screens)
            {
                _screen.SetActive(false);
            }
        }

        PanelManager.Instance.EnableScreenInstant(PanelID.Faster);

        // Only one screen at a time. A second Show while one is current logs a warning and keeps
        // the existing screen.
        if (!currentScreen)
        {
            currentScreen = GetRandomScreen();
            currentScreen.SetActive(true);
            AnimEventRelay[] animRelays = currentScreen.GetComponentsInChildren<AnimEventRelay>();

            foreach (AnimEventRelay animRelay in animRelays)
            {
                // Registers Close on every relay under the chosen screen, so whichever animation
                // raises FasterFinished ends the panel.
                animRelay.RegisterCallback(Close, AnimationRelayEvents.FasterFinished);
            }
        }
        else
        {
            Debug.LogWarning("Trying to show a fasterer screen but one is already shown. Please only show one at a time.");
        }
    }

    public override void Close()
    {
        base.Close();

        if (currentScreen)
        {
            currentScreen = null;
        }
    }

    public GameObject GetRandomScreen()
    {
        LocManager.Languages currentLanguage = LocManager.Instance.CurrentLanguage;

        for (int i = 0; i < fasterScreens.Length; i++)
        {
            // The first entry for the language wins, and one of its screens is picked at random.
            if (fasterScreens[i].Language == currentLanguage)
            {
                return fasterScreens[i].Screens.GetRandomInArray();
            }
        }

        return englishFasterScreen.Screens.GetRandomInArray();
    }
}
