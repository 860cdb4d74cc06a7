using UnityEngine;

/// <summary>
/// The ad banner (NativeAdBanner), shown a few seconds after start unless "AdFree" is 1.
/// </summary>
public class AdBannerHelper : AutoActivatorSingleton<AdBannerHelper>
{
	void Start()
	{
		if (PriveLio.Wallet.GetItemCount("AdFree") != 1)
			Invoke("createBanner", 3f);
	}

	public void createBanner()
	{
		NativeAdBanner.Show();
	}

	public void destroyBanner()
	{
		NativeAdBanner.Hide();
	}
}
