using UnityEngine;
using System.Collections;

/// <summary>
/// Kept across scenes: starts the PriveLio platform, plays the music and refills the gauge, one every
/// timeTick seconds below maxGauge; each second the remaining seconds go out as gaugeTimeInit. While the
/// Puzzle scene runs, its UIController gives the free hints when they are due.
/// </summary>
public class AppController : SingletonMonoBehaviour<AppController>
{
	int _remain;
	UIController _freeHintsUI;
	
	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		
		// Platform.Init runs the platform's static setup before IntroSceneController.Start reads PlatformInfo.
		PriveLio.Platform.Init();
		PriveLio.Platform.InitSocialPlatform(false);
		
		audio.mute = !Singleton<AppDocument>.Instance.config.bgm;
		
		_remain = (int)Singleton<AppDocument>.Instance.timeTick;
		InvokeRepeating("GaugeTimer", 1.0f, 1.0f);
	}
	
	void Update()
	{
		UIController ui = SingletonMonoBehaviour<UIController>.Instance;
		if (ui != null && ui != _freeHintsUI)
		{
			_freeHintsUI = ui;
			ui.StartCoroutine(FreeHints(ui));
		}
	}
	
	IEnumerator FreeHints(UIController ui)
	{
		AppDocument doc = Singleton<AppDocument>.Instance;
		while (true)
		{
			yield return ui.StartCoroutine(ui.AddHintsCountProcess(doc.FreeHintsWait(), 5, true));
			doc.NextFreeHints();
		}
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
			SingletonMonoBehaviour<CoinController>.Instance.gaugeAdd(1);
		}
		
		NotificationCenter.SendMessage(gameObject, "gaugeTimeInit", _remain);
	}
}
