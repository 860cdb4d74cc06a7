/*
 * Task that waits a number of seconds by subtracting Time.deltaTime on each step.
 */
using UnityEngine;
using System.Collections;

namespace DrabeLor
{
    public class WaitForSecTask : Task
    {
        private float sec;
        public WaitForSecTask(float _sec)
        {
            this.sec = _sec;
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            // A zero or negative duration finishes on the first MoveNext.
            while (sec > 0)
            {
                sec -= UnityEngine.Time.deltaTime;
                yield return true;
            }

            yield break;
        }
    }
}
