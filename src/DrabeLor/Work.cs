/*
 * A Task that holds a list of child Tasks and runs them through a routine that Add and Clear
 * rebuild. In SERIAL mode it runs them one after another; in any other mode it runs them side by
 * side. Serial mode steps only the head task and removes it when it is done. Parallel mode steps
 * every task on each pass and swaps finished ones out. Subclasses hook OnStart, OnTaskDone and
 * OnComplete, which fire from inside the routine as it is stepped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



namespace DrabeLor
{
    public class Work : Task
    {
        protected List<Task> tasks_;
        private ExecutionType mode;
        private string name = string.Empty;


        public Work(ExecutionType _mode)
        {
            this.tasks_ = new List<Task>();
            this.mode = _mode;
            // Clear also builds the first routine, so a Work with no tasks can still be stepped:
            // it fires OnStart and OnComplete, then returns false.
            Clear();
        }

        public Work(string _name, ExecutionType _mode) : this(_mode)
        {
            this.name = _name;
        }

        public ExecutionType GetMode()
        { return mode; }

        public string GetName()
        { return name; }

        public virtual void Add(Task tsk)
        {
            tasks_.Add(tsk);

            // In parallel mode every Add restarts the routine, so OnStart fires again on the next
            // step. Tasks already in the list keep their own progress.
            if (mode != ExecutionType.SERIAL)
                this.routine_ = ParallelDo();
            else
            {
                // A running serial routine re-reads the live list, so it picks up later Adds by
                // itself. Once a finished serial list gets a new first task, a fresh routine with
                // a fresh OnStart is built.
                if (tasks_.Count == 1) // 직렬로 수행 중엔 처음 작업만 추가 가능 (그 외 작업은 수행 중인 작업 후에 실행하기 위해 큐 대기열에 넣음)
                    this.routine_ = SerialDo();
            }
        }

        public int Count()
        {
            return tasks_.Count;
        }

        public Task GetTaskAt(int idx)
        {
            return tasks_[idx];
        }

        public void Cancel(Task tsk)
        {
            Debug.LogError("not impl.");
        }

        public void Clear()
        {
            // Rebuilding the routine drops any run in progress, and the removed tasks get no
            // OnTaskDone call.
            tasks_.Clear();
            if (mode == ExecutionType.SERIAL)
                this.routine_ = SerialDo();
            else
                this.routine_ = ParallelDo();
        }

        public bool HasTask()
        {
            return tasks_.Count > 0;
        }

        public override string GetDebugString(string indent)
        {
            string result = string.Empty;
            result += indent + "W: " + GetType().FullName + "  mode:" + GetMode().ToString() + "  remainTask:" + Count() + "\n";

            indent += "\t";
            // Each child is indented by one more tab, so nested Works print as a tree.
            foreach (var t in tasks_)
            {
                result += t.GetDebugString(indent);
            }

            return result;
        }

        IEnumerator SerialDo()
        {
            OnStart();

            while (tasks_.Count > 0)
            {
                Task tsk = tasks_[0];
                while (true)
                {
                    // A task that finishes on its first MoveNext is removed without a yield, so
                    // several instant tasks can all run within one step of the Work.
                    if (!tsk.MoveNext())
                        break;
                    yield return true;
                }
                RemoveTaskAt(0);
            }

            OnComplete();
        }

        IEnumerator ParallelDo()
        {
            OnStart();

            // allDone is not updated inside the loop. An empty start completes at once; a
            // non-empty run ends only through the yield break below.
            bool allDone = tasks_.Count == 0;

            while (!allDone)
            {
                // i is not advanced on removal, because the swapped-in last task now sits at i and
                // is stepped in the same pass.
                for (int i = 0; i < tasks_.Count; )
                {
                    Task tsk = tasks_[i];

                    if (tsk.MoveNext())
                    {
                        ++i;
                    }
                    else
                    {
                        // When the last task finishes, it leaves the list and completion happens
                        // at once, without the trailing yield.
                        if (tasks_.Count > 1) // 목록에 남은 갯수에 따라 다르게 처리    
                        {
                            // For example, with [A,B,C] and A done, C moves to index 0, giving
                            // [C,B]; the original order is not kept.
                            RemoveTaskEndSwapAt(i);
                        }
                        else
                        {
                            RemoveTaskAt(i);
                            OnComplete();
                            yield break;
                        }
                    }
                }
                yield return true;
            }
            OnComplete();
        }


        protected void RemoveTaskAt(int idx)
        {
            // OnTaskDone sees the task while it is still in the list.
            OnTaskDone(tasks_[idx]);
            tasks_.RemoveAt(idx);
        }

        protected void RemoveTaskEndSwapAt(int idx)
        {
            OnTaskDone(tasks_[idx]);
            // Swapping with the last entry makes the removal constant time, with no shifting of
            // the list.
            tasks_[idx] = tasks_[tasks_.Count - 1];
            tasks_.RemoveAt(tasks_.Count - 1);
        }

        protected virtual void OnStart()
        { }
        protected virtual void  OnComplete()
        { }
        protected virtual void OnTaskDone(Task doneTsk)
        { }
    }
}
