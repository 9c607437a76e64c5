/*
 * Tracks how far one task has got, comparing Progress with the task's TargetValue for completion
 * and for display fractions. SetProgress and IncrementProgress raise ProgressMade after the
 * change; assigning the Progress property directly raises nothing.
 */
using System;

namespace Assets.Dranolio.PanQuestSystem
{
    public class TaskProgress
    {
        public TaskProgress(TaskBase task)
        {
            Task = task;
            Progress = 0;
        }

        public TaskProgress(TaskBase task, long progress)
        {
            Task = task;
            Progress = progress;
        }

        public event Action<TaskProgress> ProgressMade;

        public TaskBase Task { get; set; }
        public long Progress { get; set; }

        public bool IsCompleted()
        {
            return Task.TargetValue <= Progress;
        }

        public float GetProgressInPercent()
        {
            // A TargetValue of 0 gives Infinity, or NaN when Progress is also 0, because the
            // division is done in float.
            return ((Progress * 100f) / Task.TargetValue);
        }

        public float GetProgressPercentageInDecimal()
        {
            return (float) Progress / Task.TargetValue;
        }

        /// <summary>
        /// Returns the next display step above the current fraction. Targets under 10 get the plain
        /// fraction. Targets under 100 get the next multiple of 5 over the target, e.g. 12 of 40
        /// gives floor(2.4)+1=3, then 15/40=0.375. Larger targets get the next tenth, e.g. 250 of
        /// 1000 goes from 0.25 to 0.3. Full progress overshoots 1, e.g. 40 of 40 gives 1.125.
        /// </summary>
        public float GetNextDecimalToShowProgress() {
            var decimalProgress = GetProgressPercentageInDecimal();

            if (Task.TargetValue < 10) {
                //nothing to do
            } else if (Task.TargetValue < 100) {
                decimalProgress = ((float)Math.Floor((Progress/5f)) + 1f) * 5f/Task.TargetValue;
            } else {
                decimalProgress = (float)(Math.Floor(decimalProgress / 0.1f) + 1f) * 0.1f;
            }

            return decimalProgress;
        }

        public void SetProgress(long progress)
        {
            Progress = progress;
            if (ProgressMade != null)
            {
                ProgressMade(this);
            }
        }

        public void IncrementProgress(long amount)
        {
            Progress += amount;
            if (ProgressMade != null)
            {
                ProgressMade(this);
            }
        }
    }
}
