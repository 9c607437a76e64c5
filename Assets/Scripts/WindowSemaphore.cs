#region Using Directives

using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Dranolio.PanNavigation; //Manages the Popups


#endregion


namespace Assets.Scripts
{
    /* _windowSemaphore is a bit field of flags. Window events raise or drop
    * their flag; the semaphore starts at zero in the constructor.
    *
    * Callbacks are registered with a mask of flags. Up callbacks run when a
    * raise leaves any flag of their mask set; down callbacks run when a drop
    * leaves every flag of their mask clear. As long as any masked flag is
    * raised, the semaphore masked with it is greater than zero.
    */
    public class WindowSemaphore
    {
        GameController _gameController;
        PopupManager _popupManager;
        SplashController _splashController;

        private int _windowSemaphore;
        private Dictionary<int, List<Action>> _semaphoreUpActions;
        private Dictionary<int, List<Action>> _semaphoreDownActions;

        //In notification methods dictionary may be manipulated while iterating on it
        //Simple double buffering (locking) is used to keep dictionary safe in such situations
        private List<Tuple<int, Action>> _deletedUpActions;
        private List<Tuple<int, Action>> _deletedDownActions;
        private bool _callbackDictionaryLock;

        public WindowSemaphore()
        {
            _gameController = GameController.Instance;
            this._popupManager = _gameController.PopupManager;
            this._splashController = _gameController.SplashController;
            _semaphoreUpActions = new Dictionary<int, List<Action>>();
            _semaphoreDownActions = new Dictionary<int, List<Action>>();
            _deletedUpActions = new List<Tuple<int, Action>>();
            _deletedDownActions = new List<Tuple<int, Action>>();
            RegisterToOpenCloseEvents();
        }

        /// <summary>
        /// True when none of the given flags is raised. Passing 0 is always true.
        /// </summary>
        public bool IsSemaphoreDown(int flags)
        {
            return (_windowSemaphore & flags) == 0;
        }

        /// <summary>
        /// Callbacks are grouped by their exact mask value. A mask of 0 never fires on raise but
        /// always fires on every real drop.
        /// </summary>
        public void RegisterToSemaphoreUp(int flags, Action callback)
        {
            // Unlike unregistering, this is not deferred while callbacks run, so registering from
            // inside a callback can change the dictionary during iteration and throw.
            if (!_semaphoreUpActions.ContainsKey(flags))
            {
                _semaphoreUpActions.Add(flags, new List<Action>());
            }
            _semaphoreUpActions[flags].Add(callback);
        }

        public void UnregisterFromSemaphoreUp(int flags, Action callback)
        {
            // While callbacks are running, removal is queued and applied after the loop, so the
            // dictionary is not modified during enumeration.
            if (!_callbackDictionaryLock)
            {
                if (_semaphoreUpActions.ContainsKey(flags))
                {
                    _semaphoreUpActions[flags].Remove(callback);
                    if (_semaphoreUpActions[flags].Count == 0)
                    {
                        _semaphoreUpActions.Remove(flags);
                    }
                }
            }
            else
            {
                _deletedUpActions.Add(new Tuple<int, Action>(flags, callback));
            }
        }

        public void RegisterToSemaphoreDown(int flags, Action callback)
        {
            if (!_semaphoreDownActions.ContainsKey(flags))
            {
                _semaphoreDownActions.Add(flags, new List<Action>());
            }
            _semaphoreDownActions[flags].Add(callback);
        }

        public void UnregisterFromSemaphoreDown(int flags, Action callback)
        {
            if (!_callbackDictionaryLock)
            {
                if (_semaphoreDownActions.ContainsKey(flags))
                {
                    _semaphoreDownActions[flags].Remove(callback);
                    if (_semaphoreDownActions[flags].Count == 0)
                    {
                        _semaphoreDownActions.Remove(flags);
                    }
                }
            }
            else
            {
                _deletedDownActions.Add(new Tuple<int, Action>(flags, callback));
            }
        }

        private void RegisterToOpenCloseEvents()
        {
            // Each window kind maps to one flag. Nested opens of the same kind are not counted, so
            // a single drop clears that flag.
            _popupManager.IncomingPopupScreen += () => RaiseNotificationSemaphore(WindowSemaphoreFlags.Popup);
            _splashController.IncomingSplashAnimation += () => RaiseNotificationSemaphore(WindowSemaphoreFlags.Splash);
            _gameController.JackpotWofController.JackpotOpenEvent += () => RaiseNotificationSemaphore(WindowSemaphoreFlags.Jackpot);
            _gameController.BonusGameStarted += () => RaiseNotificationSemaphore(WindowSemaphoreFlags.BonusGame);
            _gameController.FreeSpinUiController.FreeSpinStart += () => RaiseNotificationSemaphore(WindowSemaphoreFlags.FreeSpin);

            _popupManager.AllPopupsClosed += () => DropNotificationSemaphore(WindowSemaphoreFlags.Popup);
            _splashController.AllSplashesEnd += () => DropNotificationSemaphore(WindowSemaphoreFlags.Splash);
            _gameController.JackpotWofController.JackpotClosedEvent += () => DropNotificationSemaphore(WindowSemaphoreFlags.Jackpot);
            _gameController.BonusGameEnded += () => DropNotificationSemaphore(WindowSemaphoreFlags.BonusGame);
            _gameController.FreeSpinUiController.FreeSpinViewClose += () => DropNotificationSemaphore(WindowSemaphoreFlags.FreeSpin);
        }

        private void RaiseNotificationSemaphore(WindowSemaphoreFlags flag)
        {
            int semaphoreBefore = _windowSemaphore;
            _windowSemaphore |= (int)flag;

            // Raising a flag that is already set does nothing, so up callbacks run only on a real
            // 0 to 1 change of that flag.
            if (semaphoreBefore == _windowSemaphore)
            {
                return;
            }

            // A callback may raise or drop a flag itself: the nested call keeps the lock, and only
            // the outermost call releases it and applies the queued removals.
            bool wasLocked = _callbackDictionaryLock;
            _callbackDictionaryLock = true;
            foreach (var item in _semaphoreUpActions)
            {
                // Any callback whose mask overlaps the raised set runs, even when its own flag was
                // already up before this raise.
                if ((_windowSemaphore & item.Key) != 0)
                {
                    foreach (Action action in item.Value)
                    {
                        action();
                    }
                }
            }
            _callbackDictionaryLock = wasLocked;

            if (!wasLocked)
                ClearDeletedActionsList();
        }

        private void DropNotificationSemaphore(WindowSemaphoreFlags flag)
        {
            // Dropping a flag that is already clear does nothing.
            int notFlag = ~(int)flag;
            int semaphoreBefore = _windowSemaphore;
            _windowSemaphore &= notFlag;

            if (semaphoreBefore == _windowSemaphore)
            {
                return;
            }

            // As on a raise, a nested call keeps the lock for the outermost one.
            bool wasLocked = _callbackDictionaryLock;
            _callbackDictionaryLock = true;
            foreach (var item in _semaphoreDownActions)
            {
                // Down callbacks run only when every flag of their mask is clear after this drop.
                if ((_windowSemaphore & item.Key) == 0)
                {
                    foreach (Action action in item.Value)
                    {
                        action();
                    }
                }
            }
            _callbackDictionaryLock = wasLocked;

            if (!wasLocked)
                ClearDeletedActionsList();
        }

        /// <summary>
        /// Applies the removals queued during notification. It runs after the lock is released, so
        /// each unregister now removes at once.
        /// </summary>
        private void ClearDeletedActionsList()
        {
            foreach (var removal in _deletedUpActions)
            {
                UnregisterFromSemaphoreUp(removal.Item1, removal.Item2);
            }
            _deletedUpActions.Clear();

            foreach (var removal in _deletedDownActions)
            {
                UnregisterFromSemaphoreDown(removal.Item1, removal.Item2);
            }
            _deletedDownActions.Clear();
        }
    }
}
