using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// A leaderboard list under a parent: one row from the item prefab (texts Txt_Rank, Txt_Name, Txt_Score) per score, best first.
/// Scores and names arrive by callback and are shown on the next Update.
/// </summary>
public class LeaderboardUI
{
	private readonly RectTransform parent;
	private readonly RectTransform itemPrefab;
	private readonly List<RectTransform> items = new List<RectTransform>();
	private readonly Dictionary<string, string> userNames = new Dictionary<string, string>();

	private int minItems;
	private ILeaderboard board;
	private IScore[] scores = new IScore[0];
	private bool dirty;
	private bool destroyed;

	public LeaderboardUI(RectTransform parent, RectTransform itemPrefab)
	{
		this.parent = parent;
		this.itemPrefab = itemPrefab;
	}

	public void SetMinItems(int minItems)
	{
		this.minItems = minItems;
		dirty = true;
	}

	public void Refresh(ILeaderboard board, bool reset)
	{
		this.board = board;
		if(reset)
		{
			scores = new IScore[0];
		}

		IScore[] cached = Leaderboards.instance.cache.GetScores(board);
		if(cached != null)
		{
			SetScores(cached);
		}

		Leaderboards.instance.GetScores(board, (bool success, IScore[] loaded) =>
		{
			if(success && !destroyed && this.board == board)
			{
				SetScores(loaded);
			}
		});
		dirty = true;
	}

	private void SetScores(IScore[] newScores)
	{
		List<IScore> sorted = new List<IScore>(newScores);
		sorted.Sort((a, b) => b.value.CompareTo(a.value));
		if(board.range.count > 0 && sorted.Count > board.range.count)
		{
			sorted.RemoveRange(board.range.count, sorted.Count - board.range.count);
		}
		scores = sorted.ToArray();
		dirty = true;

		List<string> ids = new List<string>();
		foreach(IScore score in scores)
		{
			if(!userNames.ContainsKey(score.userID))
			{
				ids.Add(score.userID);
			}
		}
		if(ids.Count == 0)
		{
			return;
		}

		Leaderboards.instance.GetUserProfiles(ids.ToArray(), (IUserProfile[] profiles) =>
		{
			foreach(IUserProfile profile in profiles)
			{
				userNames[profile.id] = profile.userName;
			}
			dirty = true;
		});
	}

	public void Update(float dt)
	{
		if(!dirty || destroyed)
		{
			return;
		}
		dirty = false;

		int count = Mathf.Max(minItems, scores.Length);
		while(items.Count < count)
		{
			items.Add(Object.Instantiate(itemPrefab, parent, false));
		}

		for(int i = 0; i < items.Count; i++)
		{
			IScore score = i < scores.Length ? scores[i] : null;
			string name = string.Empty;
			if(score != null)
			{
				userNames.TryGetValue(score.userID, out name);
			}

			items[i].Find("Txt_Rank").GetComponent<Text>().text = (i + 1).ToString();
			items[i].Find("Txt_Name").GetComponent<Text>().text = name ?? string.Empty;
			items[i].Find("Txt_Score").GetComponent<Text>().text = score != null ? score.value.ToString() : string.Empty;
		}
	}

	public void Destroy()
	{
		destroyed = true;
		foreach(RectTransform item in items)
		{
			if(item != null)
			{
				Object.Destroy(item.gameObject);
			}
		}
		items.Clear();
	}
}
