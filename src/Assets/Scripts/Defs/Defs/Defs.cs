/*
 * Singleton, created on first use, that owns every def loader as a component on one GameObject
 * kept across scene loads. The static accessors go through Instance, which creates the object if
 * needed. Awake stores the instance, then adds and initialises each loader in a fixed order.
 */
using UnityEngine;

public class Defs : MonoBehaviour
{
	private static Defs _instance = null;
	public static Defs Instance
	{
		get
		{
			// Unity's overloaded == also treats a destroyed component as null, so a destroyed
			// instance is replaced.
			if (_instance == null)
			{
				_instance = new GameObject("Defs").AddComponent<Defs>();
			}
			return _instance;
		}
	}
	
	private CardDefs _cards;
	private AchievementDefs _achievements;
	private RewardDefs _rewards;
	private StationDefs _stations;
	private MinigameDefs _minigames;
	private CharacterDefs _characters;
	private MiscDefs _misc;
	
	public static CardDefs cards
	{
		get { return Instance._cards; }
	}
	public static AchievementDefs achievements
	{
		get { return Defs.Instance._achievements; }
	}
	public static RewardDefs rewards
	{
		get { return Defs.Instance._rewards; }
	}
	public static StationDefs stations
	{
		get { return Defs.Instance._stations; }
	}
	public static MinigameDefs minigames
	{
		get { return Defs.Instance._minigames; }
	}
	public static CharacterDefs characters
	{
		get { return Defs.Instance._characters; }
	}
	public static MiscDefs misc
	{
		get { return Defs.Instance._misc; }
	}

	private void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
		// The instance is set before any loader initialises, so Defs accessors work during
		// loading.
		_instance = this;

		this._cards = this.gameObject.AddComponent<CardDefs>();
		this._cards.Init();
		this._rewards = this.gameObject.AddComponent<RewardDefs>();
		this._rewards.Init();
		// _characters is assigned before Init because CharacterConfigDef reads Defs.characters
		// while loading. An accessor returns null for any loader not yet added.
		this._characters = this.gameObject.AddComponent<CharacterDefs>();
		this._characters.Init();
		this._achievements = this.gameObject.AddComponent<AchievementDefs>();
		this._achievements.Init();
		this._stations = this.gameObject.AddComponent<StationDefs>();
		this._stations.Init();
		this._minigames = this.gameObject.AddComponent<MinigameDefs>();
		this._minigames.Init();
		this._misc = this.gameObject.AddComponent<MiscDefs>();
		this._misc.Init();
	}
}
