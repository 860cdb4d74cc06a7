// Control flow the game rests on: the state machine, DrabeLor work lists, locale strings, notifications.
using System.Collections;
using System.Collections.Generic;
using DrabeLor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	[Collection("engine")]
	public class FlowTests
	{
		/// <summary>
		/// Logs each callback as its name plus m_stateID into the log used as context, so the tests
		/// can check call order. Every callback returns true.
		/// </summary>
		class Logged : State<List<string>, int>
		{
			public Logged(int id) : base(id) { }
			public override bool Enter(List<string> log) { log.Add("enter" + m_stateID); return true; }
			public override bool Execute(List<string> log) { log.Add("execute" + m_stateID); return true; }
			public override bool Exit(List<string> log) { log.Add("exit" + m_stateID); return true; }
		}

		/// <summary>
		/// A machine with the log as context, states 1 and 2 registered and no current state.
		/// </summary>
		static StateManager<List<string>, int> Machine(List<string> log)
		{
			var m = new StateManager<List<string>, int>();
			m.setContext(log);
			m.RegistState(new Logged(1));
			m.RegistState(new Logged(2));
			return m;
		}

		[Fact]
		public void StateChangeExitsTheOldStateBeforeEnteringTheNew()
		{
			var log = new List<string>();
			var m = Machine(log);
			// Logs enter1 only, since there is no state to exit.
			m.SetCurrentState(1);
			m.SetCurrentState(2);
			m.SetCurrentState(2);	// already current: nothing
			m.SetCurrentState(9);	// not registered: nothing
			// Forcing a change to the current state exits it and enters it again: exit2, then
			// enter2.
			m.SetCurrentState(2, true);
			Assert.Equal(new[] { "enter1", "exit1", "enter2", "exit2", "enter2" }, log);
		}

		[Fact]
		public void UpdateExecutesTheCurrentState()
		{
			var log = new List<string>();
			var m = Machine(log);
			// With no current state, Update returns false and logs nothing; once state 2 is set,
			// it returns true and runs Execute.
			Assert.False(m.Update());
			m.SetCurrentState(2);
			Assert.True(m.Update());
			Assert.Equal(new[] { "enter2", "execute2" }, log);
		}

		/// <summary>
		/// Each task logs name1, yields, then logs name2 and ends, so it takes two steps.
		/// </summary>
		static Task Steps(List<string> log, string name)
		{
			return new CoroutineTask(Run());
			IEnumerator Run()
			{
				log.Add(name + "1");
				yield return null;
				log.Add(name + "2");
			}
		}

		[Fact]
		public void SerialWorkRunsItsTasksOneAfterAnother()
		{
			var log = new List<string>();
			var w = new Work(ExecutionType.SERIAL);
			w.Add(Steps(log, "a"));
			w.Add(Steps(log, "b"));
			// The first call logs a1. The second logs a2 and, in the same call, b1. The third logs
			// b2 and returns false because nothing is left.
			Assert.True(w.MoveNext());
			Assert.True(w.MoveNext());
			Assert.Equal(new[] { "a1", "a2", "b1" }, log);
			Assert.False(w.MoveNext());
			Assert.Equal(new[] { "a1", "a2", "b1", "b2" }, log);
		}

		class Counted : Work
		{
			public int done;
			public Counted(ExecutionType mode) : base(mode) { }
			/// <summary>
			/// Counts OnTaskDone calls so the test can check that each finished task is reported.
			/// </summary>
			protected override void OnTaskDone(Task doneTsk) { ++done; }
		}

		[Fact]
		public void ParallelWorkStepsAllItsTasksEachTime()
		{
			var log = new List<string>();
			var w = new Counted(ExecutionType.PARALLEL);
			w.Add(Steps(log, "a"));
			w.Add(Steps(log, "b"));
			// In parallel mode one call steps both tasks: the first gives a1 and b1, and the
			// second ends both and returns false.
			Assert.True(w.MoveNext());
			Assert.Equal(new[] { "a1", "b1" }, log);
			Assert.False(w.MoveNext());
			Assert.Equal(new[] { "a1", "b1", "a2", "b2" }, log);
			Assert.Equal(2, w.done);	// the last task to finish is told done too
		}

		[Fact]
		public void LocaleStringReadsTheFieldNamedByLocale()
		{
			var s = new LocaleString { EN = "Hint", KR = "힌트" };
			string old = Locale.name;
			// Locale.name is static, so the finally restores it for the other tests in the
			// collection.
			try
			{
				Locale.name = "EN";
				Assert.Equal("Hint", s.ToString());
				Locale.name = "KR";
				Assert.Equal("힌트", s.ToString());
				// Set adds a locale without a field of its own, and the string cast reads it like
				// ToString does.
				s.Set("JP", "ヒント");
				Locale.name = "JP";
				Assert.Equal("ヒント", (string)s);
			}
			finally { Locale.name = old; }
		}

		public class Receiver : MonoBehaviour
		{
			public List<Message> got = new List<Message>();
			/// <summary>
			/// Called by name, matching the name passed to AddObserver.
			/// </summary>
			void OnMsgFlowTest(Message m) { got.Add(m); }
		}

		[Fact]
		public void NotificationReachesEachLiveObserverOnceWithItsData()
		{
			var sender = new GameObject("sender");
			var a = new GameObject("a").AddComponent<Receiver>();
			var b = new GameObject("b").AddComponent<Receiver>();
			var gone = new GameObject("gone").AddComponent<Receiver>();
			var other = new GameObject("other").AddComponent<Receiver>();
			NotificationCenter.AddObserver(a.gameObject, "OnMsgFlowTest");
			// a is added twice yet receives one message, as Assert.Single shows.
			NotificationCenter.AddObserver(a.gameObject, "OnMsgFlowTest");
			NotificationCenter.AddObserver(b.gameObject, "OnMsgFlowTest");
			NotificationCenter.AddObserver(gone.gameObject, "OnMsgFlowTest");
			NotificationCenter.AddObserver(other.gameObject, "OnMsgFlowOther");
			Object.Destroy(gone.gameObject);
			// Destroy takes effect on Engine.Step, so gone is dead before the message is sent.
			Engine.Step();
			NotificationCenter.SendMessage(sender, "OnMsgFlowTest", 42);
			Message m = Assert.Single(a.got);
			Assert.Single(b.got);
			Assert.Empty(gone.got);
			Assert.Empty(other.got);
			Assert.Equal((sender, "OnMsgFlowTest", (object)42), (m.sender, m.name, m.data));
			// Removes the remaining objects at once so they do not linger in the shared engine.
			foreach (var g in new[] { sender, a.gameObject, b.gameObject, other.gameObject }) Object.DestroyImmediate(g);
		}
	}
}
