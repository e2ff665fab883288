/*
 * Decides whether pinning is available and which shell paths it applies to, through one lazily
 * created shared instance. IsCalnotorEnabled refreshes the state through CheckCalnotorCallDll at
 * most once every 20 seconds unless an immediate check is asked for. Each refresh stores both the
 * enabled flag and the normalized volume name. IsPathValid and GetOnlyValidPaths only read the
 * last stored volume name, while CheckIfAnyPathIsValid first refreshes when the period has passed.
 * All refreshes run under syncRoot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvleTix.Notifications;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class CalnotorAvailabilityChecker
    {
        private const int MAX_PATH = 260;
        private const int MAX_CUT_PATH = 253;
        private const string SWUNG_DASH = "~";
        /// <summary>
        /// Refresh interval for IsCalnotorEnabled: after a check at t=0, calls up to t=20s return
        /// the stored flag, and the first call after that queries the service again.
        /// </summary>
        private readonly TimeSpan varificationPeriod = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Set the first time the service reports pinning available and never cleared; later
        /// failures raise the not-active balloon only when it is set.
        /// </summary>
        private bool calnotorWasDetected = false;
        private bool calnotorEnabled = false;
        private string calnotorVolumeName = string.Empty;
        private DateTime lastVerificationTime = DateTime.MinValue;
        /// <summary>
        /// Keeps only letters, spaces and hyphens. Both the path root and the service volume name
        /// pass through it and ToUpper, so they are compared in the same form.
        /// </summary>
        private Regex removeNonAZ = null;

        private CalnotorAvailabilityChecker()
        {
            removeNonAZ = new Regex("[^a-zA-Z -]");
            // Does the first refresh at construction, without logging, so the volume name is known
            // before any path is checked.
            IsCalnotorEnabled(doLog: false, immediateCheck: true);
        }

        public bool IsCalnotorEnabled(bool doLog, bool immediateCheck = false)
        {
            // Under the lock, so no thread reads the state while another refreshes it.
            lock (syncRoot)
            {
                DateTime now = DateTime.Now;
                if (immediateCheck || (now - lastVerificationTime) > varificationPeriod)
                {
                    CheckCalnotorCallDll(doLog);
                    lastVerificationTime = now;
                }
                return calnotorEnabled;
            }
        }

        public bool CheckIfAnyPathIsValid(IEnumerable<string> paths)
        {
            bool enabled = IsCalnotorEnabled(false, false);
            if (!enabled)
            {
                return false;
            }

            foreach (var item in paths)
            {
                if (IsPathValid(item))
                {
                    return true;
                }
            }

            return false;
        }

        public IEnumerable<string> GetOnlyValidPaths(IEnumerable<string> fullItemsList)
        {
            return fullItemsList.Where(p => { return IsPathValid(p); });
        }

        public bool IsPathValid(string path)
        {
            // Path.GetPathRoot of C:\dir\a.txt is C:\, which reduces to C, and that must equal the
            // stored volume name reduced the same way.
            var pathRootUpperd = removeNonAZ.Replace(Path.GetPathRoot(path), "").ToUpper();

            if (pathRootUpperd.Equals(calnotorVolumeName))
            {
                // Rejects a path only when it both contains a tilde and is exactly 253 characters
                // long. Any other path on the volume that is under 260 characters passes. For
                // example, a 253-character path with ~ returns false, while the same path at 252
                // characters returns true.
                if (!path.Contains(SWUNG_DASH) || path.Length != MAX_CUT_PATH)
                {
                    if (path.Length < MAX_PATH)
                    {
                        return true;
                    }
                }
            }

            return false;
        }



        #region privates

        private void CheckCalnotorCallDll(bool doLog)
        {
            // Cleared first, so every early return below leaves pinning reported as disabled.
            calnotorEnabled = false;
            if (pinningApi == null)
            {
                if (doLog)
                {
                    Log4NetMediator.Logger.Fatal("Cant access to pinning api, pinningApi object is null");
                    if (calnotorWasDetected)
                    {
                        EvleTix.Notifications.NotificationDispatcher.Instance.Dispatch(new EvleTix.Notifications.UserBallonNotification(NotificationType.PinningNotActiveWarning));
                    }
                }
                return;
            }
            PinInfo pinInfo = null;
            try
            {
                // The wrapper turns service errors into a null result, and reading VolumeName from
                // it then throws into the catch below.
                pinInfo = pinningApi.GetPinningInfo();
                // The volume name is stored before the availability test, so it is updated even
                // when pinning is reported inactive.
                ResolveOpteneVolumeName(pinInfo);
            }
            catch (Exception exception)
            {
                if (doLog)
                {
                    Log4NetMediator.Logger.Fatal(exception);
                    if (calnotorWasDetected)
                    {
                        EvleTix.Notifications.NotificationDispatcher.Instance.Dispatch(new EvleTix.Notifications.UserBallonNotification(NotificationType.PinningNotActiveWarning));
                    }
                }
                return;
            }
            if (pinInfo.PinAvailability != PinAvailability.PinAvailable)
            {
                if (doLog)
                {
                    Log4NetMediator.Logger.Warn("Pinning is not active");
                    if (calnotorWasDetected)
                    {
                        EvleTix.Notifications.NotificationDispatcher.Instance.Dispatch(new EvleTix.Notifications.UserBallonNotification(EvleTix.Notifications.NotificationType.PinningNotActiveWarning));
                    }
                }
                return;
            }
            // Reached only when the info was read and reports PinAvailable.
            calnotorWasDetected = true;
            calnotorEnabled = true;
        }

        private void ResolveOpteneVolumeName(PinInfo pinInfo)
        {
            calnotorVolumeName = removeNonAZ.Replace(pinInfo.VolumeName, "").ToUpper();
        }

        // Set before pinningApi, whose ItemsListManager comes back into Instance while this type
        // is still being initialized.
        private static object syncRoot = new object();

        private static readonly EvleTixPinningApiWrapper pinningApi = new EvleTixPinningApiWrapper(loggingEnabled: true, listManager: new ItemsListManager());

        #endregion

        #region SingleTone

        public static CalnotorAvailabilityChecker Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock once the instance exists, and the
                // inner test stops two threads that both saw null from constructing it twice.
                // volatile makes the published reference visible to other threads.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CalnotorAvailabilityChecker();
                    }
                }
                return instance;
            }
        }

        private static volatile CalnotorAvailabilityChecker instance;

        #endregion



    }
}
