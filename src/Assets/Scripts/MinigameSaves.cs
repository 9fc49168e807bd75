/*
 * Holds two sets of minigame counters, one lifetime and one daily. Each is read from SaveState as
 * JSON under its own key and handed to its Update call every LateUpdate. ClearTotal and ClearDaily
 * dispose the old save, removing its observer listeners, and replace it with a fresh one marked
 * dirty. Each save counts plucked feathers by listening for PluckFeather signals.
 */
using System;

public class MinigameSaves : UnityEngine.MonoBehaviour
{
    private const string kPrefsTotal = "minigame_save_total";
    private const string kPrefsDaily = "minigame_save_daily";

    private DebugLogging logger;

    public TotalSave total;
    public DailySave daily;

	public void Init(DebugLogging logger, SaveState parent)
    {
        this.logger = logger;
        total = SavePropRoot.CreateFromJson<TotalSave>( SaveState.GetString( kPrefsTotal, string.Empty ) );
        daily = SavePropRoot.CreateFromJson<DailySave>( SaveState.GetString( kPrefsDaily, string.Empty ) );
	}

    public void ClearTotal()
    {
        // Dispose runs first so the old save's listeners are removed before a new save takes over.
        if(total != null) { total.Dispose(); }
        total = SavePropRoot.Create<TotalSave>();
        total.dirty = true;
    }

    public void ClearDaily()
    {
        if(daily != null) { daily.Dispose(); }
        daily = SavePropRoot.Create<DailySave>();
        daily.dirty = true;
    }

    /// <summary>
    /// Both types share the RootSave counters; isDaily picks which one.
    /// </summary>
    public RootSave Get(bool isDaily)
    {
        return isDaily ? (RootSave)daily : total;
    }

    void LateUpdate()
    {
        daily.Update(kPrefsDaily);
        total.Update(kPrefsTotal);
    }

    [System.Serializable]
    public abstract class RootSave : SavePropRoot
    {
        public IntSaveProp numPluckedFeathers;
        public IntSaveProp numWOMSpins;

        public RootSave()
        {
            // Listening starts only when the observers exist and numPluckedFeathers is already
            // set; otherwise this instance gets no listener and does not count feathers.
            if (Observers.minigame == null || this == null || numPluckedFeathers == null) { return; }

            if (Observers.instance == null || Observers.system == null )
            {
                // broken state
                return;
			}
            else
            {			
				// Each PluckFeather signal adds one to numPluckedFeathers; the save itself is
				// registered as the listener's owner.
				Observers.minigame.ListenSignal ( this, ( MinigameObserver.PluckFeather ev )=>
				{
					numPluckedFeathers.Increment();
				});
			}
		}

		/// <summary>
		/// Removes every listener registered with this save as owner, including the PluckFeather
		/// one from the constructor.
		/// </summary>
		public void Dispose()
        {
            Observers.RemoveAll( this );
        }		
    }

    [System.Serializable]
    public class DailySave : RootSave
    {       
        /// <summary>
        /// Only the daily counters carry numConsecutiveWins; the lifetime save has only the shared
        /// fields.
        /// </summary>
        public IntSaveProp numConsecutiveWins;
    }

    [System.Serializable]
    public class TotalSave : RootSave
    {                        
    }
}
