// Stand-in for the Adfurikun ad SDK, which cannot be had here: it prints the banners, custom-size ads,
// interstitials and movies that it shows and hides, and offers close buttons for the player.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdfurikunIntersAd
{
	public string androidAppID = "";
}

public class AdfurikunBannerAd
{
	public enum AndroidTransition
	{
		FLIP_DOWN,
	}
}

public class AdfurikunMovieInterstitialUtility
{
	public enum ADF_MovieStatus
	{
		NONE,
		START,
		PLAY_CANCELED,
		REWARD,
		DISMISS,
		END,
	}
}

// The SDK's object, found by the name AdfurikunUtility. An interstitial stays until the player presses
// its close button; then the object given to showIntersAd is told by SendMessage, as the SDK does.
public class AdfurikunUtility : MonoBehaviour
{
	public AdfurikunIntersAd[] intersAd = { new AdfurikunIntersAd(), new AdfurikunIntersAd() };

	private GameObject m_intersClose;
	private GameObject m_movieClose;
	private GameObject m_intersTarget;
	private int m_intersIndex;
	private Action m_movieEnd;

	void Awake()
	{
		m_intersClose = CloseButton("IntersClose", OnIntersClose);
		m_movieClose = CloseButton("MovieClose", OnMovieClose);
	}

	GameObject CloseButton(string name, UnityAction onClick)
	{
		GameObject go = new GameObject(name, typeof(RectTransform), typeof(Button));
		go.transform.SetParent(transform, false);
		go.GetComponent<Button>().onClick.AddListener(onClick);
		go.SetActive(false);
		return go;
	}

	public void showBannerAd(int index) { Engine.Print("ad", "banner " + index + " shown"); }
	public void hideBannerAd(int index) { Engine.Print("ad", "banner " + index + " hidden"); }

	public void addCustomSizeAd(string appID, int x, int y, int width, int height, AdfurikunBannerAd.AndroidTransition transition, bool autoShow)
	{
		Engine.Print("ad", string.Format("custom-size ad added at {0},{1} size {2}x{3}", x, y, width, height));
	}

	public void showCustomSizeAd(int index) { Engine.Print("ad", "custom-size ad " + index + " shown"); }
	public void hideCustomSizeAd(int index) { Engine.Print("ad", "custom-size ad " + index + " hidden"); }

	public void showIntersAd(GameObject target, int index)
	{
		Engine.Print("ad", "interstitial " + index + " shown");
		m_intersTarget = target;
		m_intersIndex = index;
		m_intersClose.SetActive(true);
	}

	// Closed by the game: no notice is sent.
	public void IntersAdClose(string index)
	{
		if (!m_intersClose.activeSelf) return;
		Engine.Print("ad", "interstitial " + index + " hidden");
		m_intersClose.SetActive(false);
	}

	void OnIntersClose()
	{
		IntersAdClose(m_intersIndex.ToString());
		m_intersTarget.SendMessage("AdfurikunIntersAdClose", m_intersIndex);
	}

	internal void PlayMovie(Action end)
	{
		Engine.Print("ad", "movie playing");
		m_movieEnd = end;
		m_movieClose.SetActive(true);
	}

	void OnMovieClose()
	{
		Engine.Print("ad", "movie closed");
		m_movieClose.SetActive(false);
		m_movieEnd();
	}
}

// A movie can always play; it reports START, then END once the player closes it.
public class AdfurikunMovieWrapper<T, S>
{
	public static AdfurikunMovieWrapper<T, S> Instance { get; } = new AdfurikunMovieWrapper<T, S>();

	public bool IsEnablePlay()
	{
		return true;
	}

	public void PlayMovie(Action<S> statusChanged)
	{
		AdfurikunUtility utility = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
		utility.PlayMovie(() => statusChanged((S)(object)AdfurikunMovieInterstitialUtility.ADF_MovieStatus.END));
		statusChanged((S)(object)AdfurikunMovieInterstitialUtility.ADF_MovieStatus.START);
	}
}
