/*
 * Base task that advances a wrapped IEnumerator by one step on each MoveNext call. When the
 * routine's current value is itself a Task, that child is stepped first. The routine resumes only
 * after the child finishes.
 */
using UnityEngine;
using System.Collections;


namespace DrabeLor
{
    public class Task
    {
        protected IEnumerator routine_ = null;

        public Task()
        { }

        public void Reset()
        { }

        public bool MoveNext()
        {
            Task child = routine_.Current as Task;
            if (child != null)
            {
                if (child.MoveNext())
                    return true;
                
                // The child just finished, so the parent routine advances in this same call
                // instead of spending an extra step.
                if (routine_.MoveNext())
                    return true;

                return false;
            }
            else
            {
                if (routine_.MoveNext())
                    return true;
                return false;
            }
           
        }


        public virtual string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "T: "+GetType().FullName + "\n";
            return result;
        }

        

    }
}
