// Stand-in for Unity's MonoBehaviour, coroutines (Coroutine, YieldInstruction, WaitForSeconds) and Invoke.
using System.Collections;
namespace UnityEngine {
public class MonoBehaviour : Behaviour {
	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	// By name: the method is called with value (if it takes one), and the coroutine keeps the name for StopCoroutine.
	public Coroutine StartCoroutine(string methodName, object value) {
		var m = Engine.FindMethod(GetType(), methodName);
		var routine = m == null ? null : Engine.Call(this, m, value) as IEnumerator;
		if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
		return Engine.StartCoroutine(this, routine, methodName);
	}
	// Stops only this behaviour's coroutines started by that name.
	public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
	public void StopAllCoroutines() => Engine.StopCoroutines(this);
	public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time });
	public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
	public void CancelInvoke(string methodName) { foreach (var i in Engine.invokes) if (i.owner == this && (methodName == null || i.name == methodName)) i.dead = true; }
}
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner; internal IEnumerator routine; internal string name;
	internal object wait; internal float waitStart; internal int waitFrame; internal bool done;
}
}
