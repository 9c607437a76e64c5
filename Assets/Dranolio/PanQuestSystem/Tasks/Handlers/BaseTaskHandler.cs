/*
 * Common base for handlers that turn game events into task progress. It keeps the TaskProgress
 * objects of its one allowed TaskType, and subclasses walk that list in UpdateTasks when their
 * event fires. The constructor tags the log with the concrete handler's class name.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanLog;
using Assets.Scripts.Controllers;
using Newtonsoft.Json;

namespace Assets.Dranolio.PanQuestSystem.Tasks.Handlers
{
    public abstract class BaseTaskHandler
    {
        protected List<TaskProgress> _currentTasks;

        private readonly PanLog.PanLog _log;

        public BaseTaskHandler()
        {
            _currentTasks = new List<TaskProgress>();

             _log = new PanLog.PanLog(GetType().Name, DebugLevels.Log);

        }

        public abstract TaskType AllowedTaskType { get; }

        /// <summary>
        /// There is no duplicate check: registering the same object twice makes each event advance
        /// it twice, and Unregister removes one copy per call.
        /// </summary>
        public bool RegisterTaskProgress(TaskProgress taskProgress)
        {
            if (taskProgress.Task.TaskType == AllowedTaskType)
            {
                _currentTasks.Add(taskProgress);
                return true;
            }

            _log.Error(string.Format("{0} cannot register a task of type {1}", GetType().Name, taskProgress.Task.TaskType));
            return false;
        }

        public bool UnregisterTaskProgress(TaskProgress taskProgress)
        {
            if (_currentTasks.Contains(taskProgress))
            {
                _currentTasks.Remove(taskProgress);
                return true;
            }

            return false;
        }

        protected virtual void UpdateTasks(TaskEventParams eventParams)
        {
        }
    }
}
