/*
 * Extension helpers with no shared state: Base64 round-trips of a string under a chosen encoding,
 * setting parts of a Transform's local position or scale while keeping the rest, fetching a named
 * child's component, making a throwaway GameObject, HOTween grow-in and shrink-out animations, and
 * an English "n units ago" text for a time.
 */
using System;
using System.Text;
using UnityEngine;
using Holoville.HOTween;

namespace PriveLio
{
	public static class StringExt
	{
		public static string Base64Encode(this string text, Encoding encoding)
		{
			return Convert.ToBase64String(encoding.GetBytes(text));
		}

		/// <summary>
		/// Decoding must use the same encoding as encoding did, and Convert.FromBase64String throws
		/// FormatException on text that is not Base64.
		/// </summary>
		public static string Base64Decode(this string text, Encoding encoding)
		{
			return encoding.GetString(Convert.FromBase64String(text));
		}
	}

	public static class TransformExt
	{
		public static void SetLocalPositionXY(this Transform t, float x, float y)
		{
			t.localPosition = new Vector3(x, y, t.localPosition.z);
		}

		public static void SetLocalPositionZ(this Transform t, float z)
		{
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, p.y, z);
		}

		public static void SetLocalScaleXY(this Transform t, float x, float y)
		{
			t.localScale = new Vector3(x, y, t.localScale.z);
		}

		public static T GetChildComponentNamed<T>(this Transform t, string childName) where T : Component
		{
			// Transform.Find returns null when no child matches the name or path, and then
			// GetComponent throws.
			return t.Find(childName).GetComponent<T>();
		}
	}

	public static class GameObjectExt
	{
		public static T CreateTemporaryGameObjectWithComponent<T>() where T : Component
		{
			return new GameObject("__temp_" + typeof(T).Name).AddComponent<T>();
		}

		// Shows the object and grows it from nothing to scale one.
		public static void Popup(this GameObject go, float time)
		{
			go.SetActiveRecursively(true);
			// Scale goes to zero before the tween starts, so the object does not appear at full
			// size for a frame.
			go.transform.localScale = Vector3.zero;
			HOTween.To(go.transform, time, new TweenParms().Prop("localScale", Vector3.one));
		}

		// Shrinks the object to nothing, then hides it. The flag's meaning is unknown; its one caller passes false.
		public static void Popout(this GameObject go, float time, bool flag)
		{
			// The object stays active until the tween completes, so it stays visible while it
			// shrinks.
			HOTween.To(go.transform, time, new TweenParms().Prop("localScale", Vector3.zero).OnComplete((TweenEvent e) => go.SetActiveRecursively(false)));
		}
	}

	public static class DateTimeExt
	{
		public static string GetFriendlyRelativeTime(this DateTime time)
		{
			// The span is measured against UtcNow, so time should be UTC; a future time gives a
			// negative span and "just now".
			TimeSpan span = DateTime.UtcNow - time;
			if (span.TotalMinutes < 1)
				return "just now";
			if (span.TotalHours < 1)
				return Ago((int)span.TotalMinutes, "minute");
			if (span.TotalDays < 1)
				return Ago((int)span.TotalHours, "hour");
			if (span.TotalDays < 30)
				return Ago((int)span.TotalDays, "day");
			// Months count as 30 days and years as 365: 45 days gives 45 / 30 = 1, "1 month ago";
			// 400 days gives "1 year ago".
			if (span.TotalDays < 365)
				return Ago((int)(span.TotalDays / 30), "month");
			return Ago((int)(span.TotalDays / 365), "year");
		}

		static string Ago(int n, string unit)
		{
			// The earlier checks keep n at one or more, and only n == 1 drops the plural: Ago(1,
			// "hour") is "1 hour ago".
			return n + " " + unit + (n == 1 ? "" : "s") + " ago";
		}
	}
}
