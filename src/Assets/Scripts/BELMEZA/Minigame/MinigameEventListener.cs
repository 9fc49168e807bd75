/*
 * Base component that registers itself with MinigameManager in Awake and deregisters in OnDestroy.
 * It exposes per-event handlers through virtual getters that subclasses override, where a null
 * return means no handler for that event. The pause and unpause actions forward to the
 * GetMinigamePaused handler with true or false.
 */
using BELMEZA.Utility;
using System;
using UnityEngine;

namespace BELMEZA.Minigame
{
  public class MinigameEventListener : MonoBehaviour
  {
    public delegate void OnMinigamePaused(bool _paused);
    
    protected virtual void Awake()
    {
        // With no manager, a warning is logged and the listener is never registered.
        if(MinigameManager.Instance == null)
        {
            Debug.LogWarning("No Minigame Manager found in scene. Listen Events will not be called on minigame event listeners");
            return;
        }
          MinigameManager.Instance.RegisterEventListener(this);
    }

    protected virtual void OnDestroy()
    {
        if(MinigameManager.Instance == null)
        {
            return;
        }

        MinigameManager.Instance.DeregisterEventListener(this);
    }

    /// <summary>
    /// The getter is called twice, so an override should return the same handler each time.
    /// </summary>
    void OnPaused()
    {
      if (GetMinigamePaused() != null)
        GetMinigamePaused()(true);
    }

    void OnUnpaused()
    {
      if (GetMinigamePaused() != null)
        GetMinigamePaused()(false);
    }

    public virtual Action GetMinigameStarted(){
      return null;
    }

    public virtual Action GetMinigameUpdate(){
      return null;
    }

    public virtual Action GetMinigameSuccess(){
      return null;
    }

    public virtual Action GetMinigameFailed(){
      return null;
    }

    public virtual Action GetMinigamePreGame(){
      return null;
    }

    public virtual Action GetMinigamePostGame(){
      return null;
    }

    public virtual Action GetMinigameIntro(){
      return null;
    }

    public virtual Action GetMinigameOutro(){
      return null;
    }

    public virtual OnMinigamePaused GetMinigamePaused()
    {
      return null;
    }

    public Action GetPaused()
    {
        return OnPaused;
    }

    public Action GetUnpaused()
    {
        return OnUnpaused;
    }
  };
}
