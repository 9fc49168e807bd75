// The game's own missing enum: a daily-achievement category (exactly 5 at 1..5; 0 unused).
public enum AchievementCategoryType
{
	Play = 1,
	Score,
	Collect,
	Explore,
	Special
}
