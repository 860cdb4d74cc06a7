// Stand-in for Unity's MonoBehaviour, coroutines (Coroutine, YieldInstruction, WaitForSeconds) and Invoke.
using System.Collections;
namespace UnityEngine {
public class MonoBehaviour : Behaviour {
	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	// Stops only coroutines started by name, and none are here.
	public void StopCoroutine(string methodName) { }
	public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time });
	public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
	public void CancelInvoke(string methodName) { foreach (var i in Engine.invokes) if (i.owner == this && (methodName == null || i.name == methodName)) i.dead = true; }
}
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner; internal IEnumerator routine;
	internal object wait; internal float waitStart; internal int waitFrame; internal bool done;
}
}
