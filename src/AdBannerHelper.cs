using UnityEngine;

/// <summary>
/// The ad banner, shown through NativeAdBanner a few seconds after start unless ads were removed
/// (wallet item "AdFree" at 1).
/// </summary>
public class AdBannerHelper : AutoActivatorSingleton<AdBannerHelper>
{
	bool _shown;

	void Start()
	{
		if (PriveLio.Wallet.GetItemCount("AdFree") != 1)
			Invoke("createBanner", 3f);
	}

	public void createBanner()
	{
		if (_shown)
			return;
		_shown = true;
		NativeAdBanner.Show();
	}

	public void destroyBanner()
	{
		if (!_shown)
			return;
		_shown = false;
		NativeAdBanner.Hide();
	}
}
