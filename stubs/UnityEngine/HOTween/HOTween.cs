// Stand-in for the HOTween plug-in: tweens properties by name through reflection, stepped from Update of a hidden runner; callbacks at the end.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class TweenDelegate
	{
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	public class TweenEvent
	{
		public object[] parms { get; private set; }
		internal TweenEvent(object[] p) { parms = p; }
	}

	public interface IHOTweenComponent { }

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal TweenDelegate.TweenCallbackWParms onComplete;
		internal object[] onCompleteParms;

		public void Play() { HOTween.Add(this); }

		// Advances by dt; true once finished (the complete callback has run).
		internal abstract bool Step(float dt);

		protected bool Done()
		{
			if (onComplete != null) onComplete(new TweenEvent(onCompleteParms ?? new object[0]));
			return true;
		}
	}

	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal TweenDelegate.TweenCallbackWParms onComplete;
		internal object[] parms;

		public TweenParms Prop(string p_propName, object p_endValOrPlugin)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endValOrPlugin));
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = p_function;
			parms = p_funcParms;
			return this;
		}
	}

	public class SequenceParms { }

	public class Tweener : ABSTweenComponent
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms p;
		MemberInfo[] members;
		object[] start;
		float elapsed;

		internal Tweener(object target, float duration, TweenParms p)
		{
			this.target = target;
			this.duration = duration;
			this.p = p ?? new TweenParms();
			onComplete = this.p.onComplete;
			onCompleteParms = this.p.parms;
		}

		internal override bool Step(float dt)
		{
			if (target is Object o && o == null) return true;
			if (members == null)
			{
				members = new MemberInfo[p.props.Count];
				start = new object[p.props.Count];
				for (int i = 0; i < members.Length; i++)
				{
					var t = target.GetType();
					members[i] = (MemberInfo)t.GetProperty(p.props[i].Key) ?? t.GetField(p.props[i].Key);
					start[i] = Get(members[i]);
				}
			}
			elapsed += dt;
			float k = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			for (int i = 0; i < members.Length; i++) Set(members[i], Lerp(start[i], p.props[i].Value, k));
			return k >= 1f && Done();
		}

		object Get(MemberInfo m) { return m is PropertyInfo pi ? pi.GetValue(target, null) : ((FieldInfo)m).GetValue(target); }

		void Set(MemberInfo m, object v)
		{
			if (m is PropertyInfo pi) pi.SetValue(target, v, null);
			else ((FieldInfo)m).SetValue(target, v);
		}

		/// <summary>
		/// Only Vector3, Color and float values change gradually in this stub; any other type keeps
		/// its start value and jumps to the end value at completion, whereas HOTween tweens more
		/// types, such as int and Quaternion, through its plug-ins.
		/// </summary>
		static object Lerp(object a, object b, float k)
		{
			if (k >= 1f) return b;
			if (a is Vector3 v) return Vector3.Lerp(v, (Vector3)b, k);
			if (a is Color c) return Color.Lerp(c, (Color)b, k);
			if (a is float f) return f + ((float)b - f) * k;
			return a;
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<ABSTweenComponent> items = new List<ABSTweenComponent>();
		int index;

		public Sequence(SequenceParms p_parms) { }

		public float Append(IHOTweenComponent p_twMember)
		{
			var c = (ABSTweenComponent)p_twMember;
			HOTween.running.Remove(c);
			items.Add(c);
			// This stub always returns 0, whereas HOTween's Append returns the sequence's new
			// total duration.
			return 0f;
		}

		public float AppendInterval(float p_duration)
		{
			items.Add(new Tweener(null, p_duration, null));
			return 0f;
		}

		internal override bool Step(float dt)
		{
			while (index < items.Count && items[index].Step(dt)) { index++; dt = 0f; }
			return index >= items.Count && Done();
		}
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		static Runner runner;

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			var t = new Tweener(p_target, p_duration, p_parms);
			Add(t);
			return t;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative)
		{
			// p_isRelative is ignored, so p_endVal is always an absolute target here; in HOTween,
			// true makes the end value an offset from the start value.
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		internal static void Add(ABSTweenComponent c)
		{
			if (!running.Contains(c)) running.Add(c);
			if (runner == null)
			{
				var go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
		}

		class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (var c in running.ToArray())
					if (c.Step(Time.deltaTime)) running.Remove(c);
			}
		}
	}
}
