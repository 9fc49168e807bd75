/*
 * Captures the outcome of one finished minigame at construction: win flag, early exit, lives and
 * score before the game, the score it earned and the boost from multipliers, plus the round type
 * and difficulty. Derived totals come from these stored values. Save writes them to persistent
 * state and GameStateManager; LogAnalytics sends them as a single event.
 */
using System.Collections.Generic;
using BELMEZA;
using BELMEZA.Minigame;

public class MinigameResults {
    public MinigameResults(bool won, bool exitEarly, GameStateManager game, MinigameManager minigameManager) {
        this.won = won;
        this.exitEarly = exitEarly;

        minigame = minigameManager.currentMinigame;
        if (minigame != null) {
            def = minigame.def;
            gameName = def.name;
        }

        prevLives = game.Lives;
        extraLives = 0;

        prevScore = game.Score;
        bonusLevelScore = 0;

        // Elapsed play time is the game's full time minus what remained, so a 30-second game ended
        // with 12 seconds left gives 18.
        gameplayDuration = minigame != null ? minigame.GetGameTime() - minigame.GetTimeRemaining() : 0f;
        scoreMultiplier = game.ScoreMultiplier;

        roundType = minigameManager.roundType;
        minigameType = minigameManager.minigameType;
        stationType = StationUnlockables.GetStationFrom(roundType, minigameType);

        difficulty = game.Difficulty;
        safetyBonus = game.SafetyBonus;
        safetyBonusDifficulty = game.SafetyDifficulty;

        // Only non-Safety rounds with a live minigame earn level score and boost, and lose one
        // life on a loss; Safety rounds keep a score and life change of zero.
        if (roundType != RoundType.Safety && minigame != null) {
            bonusLevelScore = minigameManager.currentMinigame.GetScore();
            levelScoreBoostMultiplier = minigameManager.currentMinigame.GetScoreBoostMultiplier();
            if (!won) {
                extraLives--;
            }
        }

        // The boost is the part of the multiplied score above the base, truncated toward zero: a
        // score of 100 at ×1.5 gives 150 − 100 = 50, and 33 at ×1.5 gives 49 − 33 = 16. A
        // multiplier of 1 gives 0.
        bonusScoreBoost = (int)(bonusLevelScore * scoreMultiplier);
        bonusScoreBoost -= bonusLevelScore;

    }

	public readonly bool won;
	public readonly bool exitEarly;

    public readonly MiniGame minigame;
	public readonly MinigameDef def;

	public readonly string gameName;
	public readonly MinigameType minigameType;
	public readonly RoundType roundType;
	public readonly StationType stationType;
	public readonly int prevLives;                         
    public int extraLives { get; private set; }         // the number of lives added in by this minigame
    public int currentLives { get { return prevLives + extraLives; } }
	public readonly float gameplayDuration;

	public readonly float scoreMultiplier;              // composite score multiplier from any perk to date
	public readonly int prevScore;

    public int bonusLevelScore { get; private set; }    // the score amount assigned by the game for their primary/bonus objective.
    public float levelScoreBoostMultiplier { get; set; }
    public int bonusScoreBoost { get; private set; }    // the amount added to the score in this minigame via score multipliers.
    public int currentScore { get { return prevScore + bonusLevelScore + bonusScoreBoost; } }
    public readonly float difficulty;

    public readonly int safetyBonus;
    public readonly float safetyBonusDifficulty;

    /// <summary>
    /// Writes the score, the played, won and failed counters, flushes, then pushes the resulting
    /// lives and score into GameStateManager so the next minigame starts from them.
    /// </summary>
    public void Save() {
        SaveState.SaveScore(currentScore, roundType, minigameType);

        SaveState.IncrementInt("numGamesPlayed");
        if (won) {
            SaveState.IncrementInt("numGamesWon");
        }
        else {
            SaveState.IncrementInt("numGamesFailed");
        }
        SaveState.Flush();

        GameStateManager.Instance.SetStats(currentLives, currentScore);
    }

    /// <summary>
    /// The event name is chosen by win or failure and formatted with the lowercased game name; the
    /// payload carries the score breakdown, the remaining lives and the difficulty.
    /// </summary>
    public void LogAnalytics() {
        var data = new Dictionary<string, object>();
        data.Add("type", minigameType.ToString());
        data.Add("round_type", roundType.ToString());
        data.Add("minigame", gameName);
        data.Add("bonus_level_score", bonusLevelScore);
        data.Add("bonus_score_boost", bonusScoreBoost);
        data.Add("total_score", currentScore);
        data.Add("lives_remaining", currentLives);
        data.Add("difficulty", difficulty);

        Analytics.LogEvent(string.Format(
            won ? Constants.Analytics.kEvMinigameComplete : Constants.Analytics.kEvMinigameFail,
            gameName?.ToLower()),
            data);
    }
}
