/*
 * Moves between scenes through an intermediate transition scene. Start loads the transition scene
 * on its own. The owner's per-frame UpdateLoading then loads the destination additively once
 * loadDelay seconds of fixed time have passed. TransitionToDestination makes the destination
 * active and unloads the transition scene asynchronously, and TravelFinished fires when that
 * unload is reported. LoadingState records the current stage, and each SceneManager callback is
 * subscribed for one load or unload at a time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SeamlessTravelRequest
{
	public delegate void LoadingDelegate(SeamlessTravelRequest _request);
	public LoadingDelegate FinishedLoadingDest;
	public LoadingDelegate TravelFinished;

	public string Destination { get; private set; }
	public bool FinishedLoading { get { return LoadingState == SeamlessRequestState.LoadedDestination; } }
	public SeamlessRequestState LoadingState { get; private set; }
	public Scene LoadedScene { get; private set; }

	string transitionScene = string.Empty;
	bool tranitionImmediately = false;

	float timeLoadedTransition = 0;
	float timeLoadedDestination = 0;
	/// <summary>
	/// Seconds of Time.fixedTime waited after each load; a transition scene loaded at 2.0 starts
	/// the destination load on the first UpdateLoading call past 2.4.
	/// </summary>
	float loadDelay = 0.4f;

	bool loadedDestination = false;

	public enum SeamlessRequestState
	{
		LoadingTransition,
		LoadedTransition,
		LoadingDestination,
		LoadedDestination,
		Finalizing
	}

	public SeamlessTravelRequest(string _transition, string _destination, bool _transitionImmediately = false)
	{
		this.Destination = _destination;
		this.LoadingState = SeamlessRequestState.LoadingTransition;
		this.transitionScene = _transition;
		this.tranitionImmediately = _transitionImmediately;
	}

	public void Start()
	{
		// SceneLoaded unsubscribes on the first load it sees, so each subscription covers exactly
		// one load.
		SceneManager.sceneLoaded += SceneLoaded;
		SceneManager.LoadScene(transitionScene);

		if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
			AudioController.StopAll();
	}

	public void UpdateLoading()
	{
		//Manage loading into the scene by itself
		if(LoadingState == SeamlessRequestState.LoadedTransition && Time.fixedTime > timeLoadedTransition + loadDelay)
		{
			LoadDestination();
		}
		// With tranitionImmediately set, the switch happens here after the destination delay;
		// otherwise the owner must call TransitionToDestination. Clearing the flag makes this
		// branch run once.
		if(loadedDestination && Time.fixedTime > timeLoadedDestination + loadDelay)
		{
			loadedDestination = false;

			if(tranitionImmediately)
			{
				TransitionToDestination();
			}
		}
	}

	private void SceneLoaded(Scene _scene, LoadSceneMode _mode)
	{
		SceneManager.sceneLoaded -= SceneLoaded;

		if(_scene.name == transitionScene)
		{
			timeLoadedTransition = Time.fixedTime;
			LoadingState = SeamlessRequestState.LoadedTransition;
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
		else if(_scene.name == Destination)
		{
			timeLoadedDestination = Time.fixedTime;
			loadedDestination = true;
			LoadingState = SeamlessRequestState.LoadedDestination;
			if(FinishedLoadingDest != null) FinishedLoadingDest.Invoke(this);
		}
	}

	public void LoadDestination()
	{
		if(LoadingState == SeamlessRequestState.LoadingDestination)
		{
			return;
		}

		LoadingState = SeamlessRequestState.LoadingDestination;

		SceneManager.sceneLoaded += SceneLoaded;
		SceneManager.LoadScene(Destination, LoadSceneMode.Additive);

		// LoadScene completes on a later frame, so this call normally stops at the FinishedLoading
		// check, and UpdateLoading makes the real switch.
		if(tranitionImmediately)
		{
			TransitionToDestination();
		}
	}

	public void TransitionToDestination()
	{
		if(!FinishedLoading)
		{
			return;
		}

		if(LoadingState == SeamlessRequestState.Finalizing)
		{
			Debug.LogWarning("TransitionToDestination called while already running. This will early exit.");
			return;
		}

		LoadingState = SeamlessRequestState.Finalizing;

		SceneManager.SetActiveScene(SceneManager.GetSceneByName(Destination));

		SceneManager.sceneUnloaded += SceneUnloaded;
		SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(transitionScene));
	}

	private void SceneUnloaded(Scene _scene)
	{
		if(_scene.name == transitionScene)
		{
			SceneManager.sceneUnloaded -= SceneUnloaded;
			TransitionComplete();
		}
	}

	void TransitionComplete()
	{
		if(TravelFinished != null) TravelFinished.Invoke(this);
		// Points UI input at an EventSystem found among the scenes still loaded, now that the
		// transition scene is gone.
		UnityEngine.EventSystems.EventSystem.current = GameObject.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
	}
}
