// Stand-in for Unity's MonoBehaviour, coroutines (Coroutine, YieldInstruction, WaitForSeconds) and Invoke.
using System.Collections;
namespace UnityEngine {
public class MonoBehaviour : Behaviour {
	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
	public Coroutine StartCoroutine(string methodName, object value = null) {
		var m = Engine.FindMethod(GetType(), methodName);
		if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
		return Engine.StartCoroutine(this, Engine.Call(this, m, value) as IEnumerator, methodName);
	}
	public void StopCoroutine(string methodName) { foreach (var c in Engine.coroutines) if (c.owner == this && c.name == methodName) c.done = true; }
	public void StopAllCoroutines() => Engine.StopCoroutines(this);
	public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time });
	public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
	public void CancelInvoke() => CancelInvoke(null);
	public void CancelInvoke(string methodName) { foreach (var i in Engine.invokes) if (i.owner == this && (methodName == null || i.name == methodName)) i.dead = true; }
	public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => !i.dead && i.owner == this && i.name == methodName);
	public static void print(object message) => Debug.Log(message);
}
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner; internal IEnumerator routine; internal string name;
	internal object wait; internal float waitStart; internal int waitFrame; internal bool done;
}
}
