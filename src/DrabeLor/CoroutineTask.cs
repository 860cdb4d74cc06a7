/*
 * Task that steps an IEnumerator handed in by the caller instead of building its own.
 */
using UnityEngine;
using System.Collections;

namespace DrabeLor
{
    public class CoroutineTask : Task
    {
        public CoroutineTask(IEnumerator routine)
        {
            this.routine_ = routine;
        }

    }
}
