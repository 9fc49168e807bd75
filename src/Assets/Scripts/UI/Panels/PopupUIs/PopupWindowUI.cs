using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The popup layer: shows one popup at a time in the window of its id (else the first window) and queues the others.
/// Active only while a popup is up (put it on the Popups panel).
/// </summary>
public class PopupWindowUI : MonoBehaviour
{
    [SerializeField]
    private PopupWindowContainer[] windows;

    private readonly Queue<PopupMessageBase.PopupInfo> queue = new Queue<PopupMessageBase.PopupInfo>();
    private PopupMessageBase.PopupInfo current;
    private PopupWindowContainer currentWindow;

    public void PopupOrQueue(PopupMessageBase.PopupInfo info)
    {
        if (current != null)
        {
            queue.Enqueue(info);
            return;
        }

        Show(info);
    }

    /// <summary>
    /// Button: closes the popup, runs its confirm callback and shows the next one.
    /// </summary>
    public void Confirm()
    {
        Close(true);
    }

    /// <summary>
    /// Button: closes the popup, runs its cancel callback and shows the next one.
    /// </summary>
    public void Cancel()
    {
        Close(false);
    }

    private void Show(PopupMessageBase.PopupInfo info)
    {
        current = info;
        currentWindow = windows[0];
        foreach (PopupWindowContainer window in windows)
        {
            if (window.PopupID == info.popupID)
            {
                currentWindow = window;
            }
        }

        gameObject.SetActive(true);
        foreach (PopupWindowContainer window in windows)
        {
            window.gameObject.SetActive(window == currentWindow);
        }
        currentWindow.Populate(info);
    }

    private void Close(bool confirmed)
    {
        if (current == null)
        {
            return;
        }

        PopupMessageBase.PopupInfo info = current;
        current = null;
        currentWindow.Clear();
        currentWindow.gameObject.SetActive(false);

        Action callback = confirmed ? info.confirmCallback : info.cancelCallback;
        if (callback != null)
        {
            callback();
        }

        // the callback may have shown a popup of its own
        if (current == null)
        {
            if (queue.Count > 0)
            {
                Show(queue.Dequeue());
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
