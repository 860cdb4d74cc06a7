/*
 * Task that returns true for a set number of steps and then finishes.
 */
using UnityEngine;
using System.Collections;

namespace DrabeLor
{
    public class YieldTask : Task
    {
        int cnt_ = 0;
        public YieldTask(int cnt)
        {
            this.cnt_ = cnt;
            this.routine_ = Do();
        }
        
        IEnumerator Do()
        {
            // The >= test gives cnt+1 true results: a cnt of 2 returns true three times, then
            // false.
            while (cnt_ >= 0)
            {
                cnt_--;
                yield return true;
            }
            yield break;
        }

      
    }
}
