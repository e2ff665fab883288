/*
 * Wraps the pinning service API so each call reports failure through balloon notifications, logs
 * and LastActionSucceeded instead of exceptions. Every instance forwards to one static service
 * object from PinningServiceApiFactory, including subscriptions to FilePinnedEvent. Bulk pin and
 * unpin calls first narrow their input with the items list manager to the items whose state would
 * change. All calls funnel into the two-argument DoPinningAction. The other overloads reach it by
 * wrapping void or parameterless actions with a TypeEmpty placeholder.
 */
using System;
using System.Collections.Generic;
using EvleTix.Notifications;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class EvleTixPinningApiWrapper : IPinningServiceApi
    {
        /// <summary>
        /// Placeholder argument and result that let void and parameterless actions go through the
        /// generic DoPinningAction.
        /// </summary>
        private class TypeEmpty
        {
            public override string ToString()
            {
                return "empty";
            }
        }

        private IItemsListManager listManager;
        private bool loggingEnabled;
        /// <summary>
        /// Adds and removes handlers directly on the shared service, so a handler stays attached
        /// after this wrapper is gone until it is removed.
        /// </summary>
        public event EventHandler<FilePinnedEventArgs> FilePinnedEvent
        {
            add
            {
                pinningApi.FilePinnedEvent += value;
            }
            remove
            {
                pinningApi.FilePinnedEvent -= value;
            }
        }

        private static readonly IPinningServiceApi pinningApi = PinningServiceApiFactory.Instance.GetPinningApi();

        public bool LastActionSucceeded { get; private set; }

        public EvleTixPinningApiWrapper(bool loggingEnabled, IItemsListManager listManager)
        {
            this.loggingEnabled = loggingEnabled;
            this.listManager = listManager;
        }

        public FileCacheStatus GetFileCacheStatus()
        {
            return DoPinningAction(pinningApi.GetFileCacheStatus);
        }

        public List<PinFile> GetFilesDirectoriesStatus(IEnumerable<string> files)
        {
            return DoPinningAction(pinningApi.GetFilesDirectoriesStatus, files);
        }

        public List<PinApplication> GetPinnedApplications()
        {
            return DoPinningAction(pinningApi.GetPinnedApplications);
        }

        public List<PinApplication> GetPinnedApplicationsWithHardLinks()
        {
            return DoPinningAction(pinningApi.GetPinnedApplicationsWithHardLinks);
        }

        public IPinnedFilesCollection GetPinnedFilesDirectories()
        {
            return DoPinningAction(pinningApi.GetPinnedFilesDirectories);
        }

        public PinInfo GetPinningInfo()
        {
            return DoPinningAction(pinningApi.GetPinningInfo);
        }

        public void PinApplication(string applicationName)
        {
            DoPinningAction(pinningApi.PinApplication, applicationName);
        }

        public void PinApplications(IEnumerable<string> applicationNamesList)
        {
            // Apps are pinned one call each, so LastActionSucceeded reflects only the last one: if
            // a.exe fails and b.exe succeeds, it ends true. An empty filtered list makes no call
            // and leaves the flag from the previous action.
            IEnumerable<string> notPinedApps = listManager.GetUnpinedApps(applicationNamesList);

            foreach (var it in notPinedApps)
            {
                DoPinningAction(pinningApi.PinApplication, it);
            }
        }

        public void PinFilesDirectories(IEnumerable<string> paths)
        {
            // Files go to the service in a single call, which is made even when the filtered list
            // is empty.
            IEnumerable<string> notPinnedItems = listManager.GetUnpinedFiles(paths);
            DoPinningAction(pinningApi.PinFilesDirectories, notPinnedItems);
        }

        public void ResetFileCache()
        {
            DoPinningAction(pinningApi.ResetFileCache);
        }

        public void TriggerMigration()
        {
            DoPinningAction(pinningApi.TriggerMigration);
        }

        public void UnpinApplication(string applicationName)
        {
            DoPinningAction(pinningApi.UnpinApplication, applicationName);
        }

        public void UnpinApplications(IEnumerable<string> applicationNamesList)
        {
            IEnumerable<string> pinedItems = listManager.GetPinedApps(applicationNamesList);

            foreach (var it in pinedItems)
            {
                DoPinningAction(pinningApi.UnpinApplication, it);
            }
        }
        
        public void UnpinFilesDirectories(IEnumerable<string> paths)
        {
            IEnumerable<string> pinedItems = listManager.GetPinedFiles(paths);
            DoPinningAction(pinningApi.UnpinFilesDirectories, pinedItems);
        }

        /// <summary>
        /// Passes the PinFile entries straight to the service, without the list manager filtering
        /// used by the path overload.
        /// </summary>
        public void UnpinFilesDirectories(IEnumerable<PinFile> items)
        {
            DoPinningAction(pinningApi.UnpinFilesDirectories, items);
        }

        private void DoPinningAction(Action action)
        {
            DoPinningAction((x) =>
            {
                action();
                return new TypeEmpty();
            }, new TypeEmpty());
        }

        private void DoPinningAction<P>(Action<P> action, P param)
        {
            DoPinningAction((x) =>
            {
                action(x);
                return new TypeEmpty();
            }, param);
        }

        private R DoPinningAction<R>(Func<R> action)
        {
            return DoPinningAction((x) =>
            {
                return action();
            }, new TypeEmpty());
        }

        /// <summary>
        /// Resets LastActionSucceeded to true for each call and then maps failures.
        /// InsufficientMemory fails and always shows the 100 percent balloon. Cache90PercentErorr
        /// shows its balloon but still counts as success. Any other PinException or exception fails
        /// and notifies only when logging is enabled.
        /// </summary>
        private R DoPinningAction<P,R>(Func<P,R> action, P param)
        {
            LastActionSucceeded = true;
            try
            {
                return action(param);
            }
            catch (PinException e)
            {
                switch (e.InternalError)
                {
                    case PinError.InsufficientMemory:
                        LastActionSucceeded = false;
                        NotificationDispatcher.Instance.Dispatch(new UserBallonNotification(NotificationType.Cache100PercentWaring));
                        if (loggingEnabled)
                        {
                            Log4NetMediator.Logger.Error(e.Message);
                        }
                        break;
                    case PinError.Cache90PercentErorr:
                        NotificationDispatcher.Instance.Dispatch(new UserBallonNotification(NotificationType.Cache90PercentWarning));
                        if (loggingEnabled)
                        {
                            Log4NetMediator.Logger.Warn(e.Message);
                        }
                        break;
                    // Other pin errors mark the action failed and show the general error balloon.
                    default:
                        LastActionSucceeded = false;
                        if (loggingEnabled)
                        {
                            Log4NetMediator.Logger.Error(e.Message);
                            NotificationDispatcher.Instance.Dispatch(new UserBallonNotification(NotificationType.PinningGeneralError));
                        }
                        break;
                };
            }
            catch(Exception e)
            {
                LastActionSucceeded = false;
                if (loggingEnabled)
                {
                    Log4NetMediator.Logger.Error(e.Message);
                    NotificationDispatcher.Instance.Dispatch(new UserBallonNotification(e.Message, NotificationLevel.Error));
                }
            }
            // Reached only after a caught exception, giving null for reference results and false
            // for IsServiceRunning. A Cache90 warning therefore also yields default(R) while
            // LastActionSucceeded stays true.
            return default(R);
        }


        public bool IsServiceRunning()
        {
            return DoPinningAction(pinningApi.IsServiceRunning);
        }
    }
}
