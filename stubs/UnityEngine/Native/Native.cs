// Stand-in for the native device plug-ins (alert and prompt dialogs, ad banner, local notifications): prints what they are asked; a dialog waits for NativeDialog.Answer (the player's `answer` command).
using System;
using System.Linq;

public static class NativeDialog
{
	static string[] buttons;
	static Action<int> onButton;
	static Action<string> onText;

	// A new dialog replaces an open one.
	public static void ShowAlert(string title, string message, string[] buttons, Action<int> onButton)
	{
		NativeDialog.buttons = buttons ?? new string[0];
		NativeDialog.onButton = onButton ?? (i => { });
		onText = null;
		Console.WriteLine($"DIALOG {title} | {message} | {string.Join(" ", NativeDialog.buttons.Select(b => "[" + b + "]"))}");
	}

	public static void ShowPrompt(string title, string message, string placeholder, Action<string> onText)
	{
		onButton = null;
		NativeDialog.onText = onText ?? (s => { });
		Console.WriteLine($"PROMPT {title} | {message} | {placeholder}");
	}

	public static bool Answer(string text)
	{
		if (onText != null)
		{
			var t = onText;
			onText = null;
			t(string.IsNullOrEmpty(text) ? null : text);
			return true;
		}
		if (onButton == null) return false;
		int i = Array.FindIndex(buttons, b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
		if (i < 0) return false;
		var a = onButton;
		onButton = null;
		a(i);
		return true;
	}
}

public static class NativeAdBanner
{
	public static void Show() => Console.WriteLine("AD BANNER show");
	public static void Hide() => Console.WriteLine("AD BANNER hide");
}

public static class NativeNotification
{
	public static void Schedule(int id, int secondsFromNow, string title, string text) =>
		Console.WriteLine($"NOTIFICATION schedule {id} in {secondsFromNow} s: {title} | {text}");
	public static void Cancel(int id) => Console.WriteLine($"NOTIFICATION cancel {id}");
}
