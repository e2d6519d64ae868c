using UnityEngine;
using UnityEngine.UI;

// ゲーム設定情報です.
public class InGameSettings : MonoBehaviour {
	[SerializeField]
	private eGameType gameType;
	public eGameType GameType{ 
		get{ 
			return gameType;
		}

	}

	[SerializeField]
	private eAdsType adsType;
	public eAdsType AdsType { 
		get{ 
			return adsType;
		}

	}

	[SerializeField]
	private eDebugMode debugMode;
	public eDebugMode DebugMode { 
		get{ 
			return debugMode;
		}
	}

	/// <summary>
	/// Awakeの時に、シングルトンに登録する
	/// </summary>
	void Awake() {
		// Registered in Awake so that other components can read the settings from their own Start,
		// which runs after every Awake.
		InstanceHoler<InGameSettings>.Instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
