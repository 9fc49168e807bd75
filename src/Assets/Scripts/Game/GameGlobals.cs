using BELMEZA.Minigame;

using UnityEngine;

/* Globals that are stored as an asset.

NOTE: Good place for gameplay variables that get tested frequently.
*/
[CreateAssetMenu(fileName = "Data", menuName = "DumbWays/GameGlobals", order = 1)]
public class GameGlobals : ScriptableObject
{
	/// <summary>
	/// These values live on the shared asset, so every reader of it sees the same settings.
	/// </summary>
	[Header("Runtime/Debugging")]
	public bool ShowIntro = false;
	public MinigameType debugMinigameType;
	public RoundType debugRoundType;
	public string debugGameId;
	public bool debugHideUI;

	[Header("Gameplay Balancing")]
	[Range(0f, 10f)] public float Difficulty;
	public int Score;
	public int Lives = 3;

	[Header("Loading")]
	public string LoadingScene = string.Empty;
	public string PledgeScene = string.Empty;
}
