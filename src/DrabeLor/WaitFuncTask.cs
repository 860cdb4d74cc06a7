/*
 * Task that polls a predicate once per step and finishes when its result equals the wanted value.
 */
using UnityEngine;
using System.Collections;
using System;

namespace DrabeLor
{
    

    public class WaitFuncTask : Task
    {
        private Func<bool> func;
        private bool passVal;
        public WaitFuncTask(Func<bool> _func, bool _val)
        {
            this.func = _func;
            this.passVal = _val;
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            // The predicate is checked before each yield. If it already matches, the first
            // MoveNext returns false and no step is spent waiting.
            while (func() != passVal)
            {
                yield return true;
            }

            yield break;
        }

        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "T: " + GetType().FullName + "[" + func.Method.Name + "]\n";
            return result;
        }
    }
}
