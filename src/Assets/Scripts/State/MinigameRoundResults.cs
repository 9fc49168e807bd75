/*
 * Snapshot of a finished round. The constructor copies score, bonus, difficulty and round info
 * from the game state and minigame manager. For DumbestOfTheDumb rounds it also checks whether the
 * total score unlocks the next score-locked character. A word-of-mouth unlock can be added later.
 * Save records the round count, the shield flag, the score, the leaderboard highscore and any
 * unlock, then flushes. LogAnalytics sends the same figures as a round-complete event.
 */
using System.Collections.Generic;

public class MinigameRoundResults 
{
	public readonly int baseScore;
	public readonly int safetyBonus;
	public readonly int safetyDifficulty;
	public readonly float scoreMultiplier;
	public readonly float difficulty;

	public readonly BELMEZA.Minigame.RoundType roundType;
	public readonly BELMEZA.Minigame.MinigameType minigameType;
	public readonly StationType stationType;

	public readonly int numGamesPlayed;
	public readonly MinigameDef lastMinigame;
	public readonly float roundDuration;

	//Do we unlock a character with our score?
	public readonly CharacterDef scoreUnlockedCharacter;

	/// <summary>
	/// Example: a base score of 120 with a safety bonus of 30 gives 150.
	/// </summary>
	public int totalScore { get { return baseScore + safetyBonus; } }
	public bool didUnlockCharacter { get { return (unlockedCharacter != null); } }

	public CharacterDef womUnlockedCharacter { get; private set; }
	/// <summary>
	/// A score unlock takes priority over a word-of-mouth unlock when both are set.
	/// </summary>
	public CharacterDef unlockedCharacter { get { return (scoreUnlockedCharacter != null) ? scoreUnlockedCharacter : womUnlockedCharacter; } }

	public MinigameRoundResults(GameStateManager game, BELMEZA.Minigame.MinigameManager minigameManager)
	{
		baseScore = game.Score;
		safetyBonus = game.SafetyBonus;
		safetyDifficulty = game.SafetyDifficulty;
		scoreMultiplier = game.ScoreMultiplier;
		difficulty = game.Difficulty;
		roundType = minigameManager.roundType;
		minigameType = minigameManager.minigameType;
		stationType = StationUnlockables.GetStationFrom (roundType, minigameType);
		numGamesPlayed = minigameManager.NumMinigamesPlayed;
		// currentMinigame must be set when results are built, since its def is read here.
		lastMinigame = minigameManager.currentMinigame.def;
		roundDuration = minigameManager.TimePlaying;

		//If we're dumbest of the dumb, see if our highscore has passed a new characte's unlockcost;
		if (roundType == BELMEZA.Minigame.RoundType.DumbestOfTheDumb)
		{
			CharacterDef characterToUnlock = Unlockables.character.GetNextScoreLocked();
			// The check uses totalScore, so the safety bonus counts toward the unlock cost.
			if (characterToUnlock != null && characterToUnlock.CanUnlockWithScore (totalScore))
			{
				scoreUnlockedCharacter = characterToUnlock;
			}
		}
	}

	public void AddUnlockedWOMCharacter(CharacterDef character)
	{
		womUnlockedCharacter = character;
	}
	public void Save()
	{		
		SaveState.IncrementInt ("numRoundsPlayed");
		if (StationUnlockables.HasShields (stationType))
		{
			//Only save shield state once, even though we play two games per round
			string shieldUnlockStateKey = SaveState.ToStationKey (roundType, minigameType, "shieldActive");
			if (SaveState.GetInt (shieldUnlockStateKey, 0) == 0)
			{
				SaveState.Save (shieldUnlockStateKey, 1);
			}
		}

		SaveState.SaveScore (totalScore, roundType, minigameType);

		//Post the minigame's score
		int highscore;
		SaveState.GetRoundMinigameHighscore (false, roundType, minigameType, out highscore);
		// The leaderboard receives the stored highscore rather than this round's score, and only
		// when that highscore is positive and a Leaderboards instance exists.
		if (highscore > 0 && Leaderboards.instance != null)
		{
			Leaderboards.instance.PostMinigameScore (roundType, minigameType, highscore);		
		}

		if (didUnlockCharacter)
		{
			Unlockables.character.Unlock (unlockedCharacter);	
		}

		SaveState.Flush ();
	}

	public void LogAnalytics()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object> ();
		parameters.Add ("type", 			minigameType.ToString());
		parameters.Add ("last_minigame", 	lastMinigame.name);
		parameters.Add ("num_games", 		numGamesPlayed);
		parameters.Add ("score", 			totalScore);
		parameters.Add ("duration", 		roundDuration);
		parameters.Add ("difficulty", 		difficulty);
		parameters.Add ("safety_bonus", 	safetyBonus);
		parameters.Add ("safety_difficulty",safetyDifficulty);
		if (didUnlockCharacter)
			parameters.Add ("unlocked_character", unlockedCharacter.ToString());

		// The event name is formed by inserting the lower-cased minigame type into the
		// round-complete format string.
		Analytics.LogEvent( string.Format(Constants.Analytics.kEvRoundComplete,minigameType.ToString().ToLower()) , parameters);
	}
}
