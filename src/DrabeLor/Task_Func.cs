/*
 * Task wrappers that run a delegate exactly once and then finish. One form takes no arguments and
 * returns a value; the others take zero, one or two arguments and return nothing. Each builds a
 * one-shot iterator in its constructor, and each names the delegate's method in its debug string.
 */
using UnityEngine;
using System.Collections;
using System;

namespace DrabeLor
{
    public class FuncTaskR0<TResult> : Task
    {
        Func<TResult> func;
        public FuncTaskR0(Func<TResult> _func)
        {
            this.func = _func;
            // Assigned here because the base MoveNext steps routine_. Creating the iterator does
            // not call func yet, since an iterator body starts only on its first MoveNext.
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            // The returned value is discarded; the task only performs the call.
            func();
            yield break;
        }

        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "T: " + GetType().FullName + "[" + func.Method.Name + "]\n";
            return result;
        }
    }

    public class FuncTaskV2<T1, T2> : Task
    {
        Action<T1, T2> func;
        T1 param1;
        T2 param2;
        public FuncTaskV2(Action<T1, T2> _func, T1 _p1, T2 _p2)
        {
            this.func = _func;
            // The argument values are stored now and passed as they are when the task runs.
            this.param1 = _p1;
            this.param2 = _p2;
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            func(param1, param2);
            // The yield break right after the call makes the first MoveNext return false, so the
            // task completes in the same step that runs the delegate.
            yield break;
        }
        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "T: " + GetType().FullName + "[" + func.Method.Name + "]\n";
            return result;
        }
    }

    public class FuncTaskV1<T> : Task
    {
        Action<T> func;
        T param;
        public FuncTaskV1(Action<T> _func, T _param)
        {
            this.func = _func;
            this.param = _param;
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            func(param);
            yield break;
        }
        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "T: " + GetType().FullName + "[" + func.Method.Name + "]\n";
            return result;
        }
    }

    public class FuncTaskV0 : Task
    {
        Action func_;
        public FuncTaskV0(Action _func)
        {
            this.func_ = _func;
            this.routine_ = Do();
        }

        IEnumerator Do()
        {
            func_();
            yield break;
        }
        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            // Same one-line format as the base Task, with the delegate's method name appended in
            // brackets.
            result += indent + "T: " + GetType().FullName + "[" + func_.Method.Name + "]\n";
            return result;
        }
    }
}
