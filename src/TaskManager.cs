using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using DrabeLor;

/// <summary>
/// Steps DrabeLor works every frame: a parallel one for delayed actions and a serial one that runs
/// score loads one at a time. Lives on the PriveLioPlatform prefab.
/// </summary>
public class TaskManager : AutoActivatorSingleton<TaskManager>
{
	Work _parallel = new Work(ExecutionType.PARALLEL);
	Work _serial = new Work(ExecutionType.SERIAL);

	// Runs action in the Update of the frame that many frames after this one (one: the next frame).
	public static void DoNextFrame(Action action, int frames)
	{
		int due = Time.frameCount + frames;
		Work w = new Work(ExecutionType.SERIAL);
		w.Add(new WaitFuncTask(() => Time.frameCount >= due, true));
		w.Add(new FuncTaskV0(action));
		Instance._parallel.Add(w);
	}

	// The next load starts only when the board has answered the one before.
	public static void SerialLoadScore(ILeaderboard board, Action<bool> callback)
	{
		bool done = false;
		Instance._serial.Add(new FuncTaskV0(() => board.LoadScores(ok => {
			done = true;
			PriveLio.Platform.SafeCallback(callback, ok);
		})));
		Instance._serial.Add(new WaitFuncTask(() => done, true));
	}

	public static void ClearSerial()
	{
		Instance._serial.Clear();
	}

	void Update()
	{
		_parallel.MoveNext();
		_serial.MoveNext();
	}
}
