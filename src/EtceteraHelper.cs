using UnityEngine;
using System;

/// <summary>
/// Native alerts, prompts and the ask-for-review dialog, shown through NativeDialog.
/// </summary>
public class EtceteraHelper : AutoActivatorSingleton<EtceteraHelper>
{
	GameObject _reviewTarget;

	// callback gets true for the positive button.
	public void ShowAlert(string title, string msg, string positive, string negative, Action<bool> callback)
	{
		NativeDialog.ShowAlert(title, msg, new string[] { positive, negative }, index => callback(index == 0));
	}

	public void ShowAlert(string title, string msg, string positive)
	{
		NativeDialog.ShowAlert(title, msg, new string[] { positive }, index => { });
	}

	// callback gets null when cancelled.
	public void ShowPrompt(string title, string msg, string placeholder, Action<string> callback)
	{
		NativeDialog.ShowPrompt(title, msg, placeholder, callback);
	}

	public void InitAskForReview(GameObject target)
	{
		_reviewTarget = target;
	}

	public void AskForReview(string title, string msg)
	{
		string[] answers = { "OnMsgAskForReviewWillOpenMarket", "OnMsgAskForReviewRemindMeLate", "OnMsgAskForReviewDontAskAgain" };
		NativeDialog.ShowAlert(title, msg, new string[] { "Rate it now", "Remind me later", "No, thanks" }, index => _reviewTarget.SendMessage(answers[index]));
	}
}
