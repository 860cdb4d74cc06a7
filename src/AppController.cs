using UnityEngine;

/// <summary>
/// Lives from the Intro scene on (DontDestroyOnLoad): starts the PriveLio platform, holds the music
/// AudioSource and refills the "Refrigerants" gauge, one every AppDocument.timeTick seconds while it
/// is below maxGauge and not infinite. Each second the remaining seconds go out as gaugeTimeInit.
/// </summary>
public class AppController : SingletonMonoBehaviour<AppController>
{
	int _remain;
	
	protected override void Awake()
	{
		base.Awake();
		if (this != SingletonMonoBehaviour<AppController>.Instance)
			return;
		
		DontDestroyOnLoad(gameObject);
		
		// Platform.Init runs the platform's static setup before IntroSceneController.Start reads PlatformInfo.
		PriveLio.Platform.Init();
		PriveLio.Platform.InitSocialPlatform(false);
		
		if (audio != null)
			audio.mute = !Singleton<AppDocument>.Instance.config.bgm;
		
		_remain = (int)Singleton<AppDocument>.Instance.timeTick;
		InvokeRepeating("GaugeTimer", 1.0f, 1.0f);
	}
	
	void GaugeTimer()
	{
		AppDocument doc = Singleton<AppDocument>.Instance;
		int gauge = PriveLio.Wallet.GetItemCount("Refrigerants");
		
		if (gauge >= doc.maxGauge || gauge == doc.infiniteGauge)
		{
			_remain = (int)doc.timeTick;
		}
		else if (--_remain <= 0)
		{
			_remain = (int)doc.timeTick;
			// gaugeAdd(int) cannot receive a NotificationCenter Message, so it is called directly.
			if (SingletonMonoBehaviour<CoinController>.Instance != null)
			{
				SingletonMonoBehaviour<CoinController>.Instance.gaugeAdd(1);
			}
			else
			{
				PriveLio.Wallet.Gain("Refrigerants", 1);
				PriveLio.Wallet.Save();
			}
		}
		
		NotificationCenter.SendMessage(gameObject, "gaugeTimeInit", _remain);
	}
}
