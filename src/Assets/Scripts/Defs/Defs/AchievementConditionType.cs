// The game's own missing enum: what an achievement's condition checks.
public enum AchievementConditionType
{
	Star,
	Total,
	Highscore,
	Event,
	FinishMinigame,
	Character,
	Card,
	Custom
}
