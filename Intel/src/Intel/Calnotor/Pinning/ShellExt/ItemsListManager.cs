/*
 * Answers, for a shell selection of paths, which files and executables are pinned or unpinned and
 * whether pin and unpin menu entries should appear. Each query first drops paths the availability
 * checker rejects, then asks the pinning service: files by their reported pin state, executables
 * by matching against the service's list of pinned applications, with .exe paths kept out of the
 * file lists. Service failures are logged and treated as empty lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Calnotor.Pinning.ShellExt
{
    public class ItemsListManager : IItemsListManager
    {
        /// <summary>
        /// Both collaborators are fetched once when the type is first used and shared by every
        /// instance.
        /// </summary>
        private static readonly IPinningServiceApi pinningApi = PinningServiceApiFactory.Instance.GetPinningApi();
        private static readonly CalnotorAvailabilityChecker calnotorChecker = CalnotorAvailabilityChecker.Instance;

        public IEnumerable<string> GetPinedFiles(IEnumerable<string> fullItemsList)
        {
            fullItemsList = calnotorChecker.GetOnlyValidPaths(fullItemsList);
            fullItemsList = PrePrepareItemsList(fullItemsList);

            // Pinned here means exactly PinStatePinned; the unpinned query below takes every other
            // state, so each non-.exe file lands in exactly one of the two lists.
            return GetFilesList(fullItemsList)
                .Where(item => !item.Name.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase) && item.PinState == PinState.PinStatePinned)
                .Select(item => item.Name)
                .ToList();
        }

        public IEnumerable<string> GetUnpinedFiles(IEnumerable<string> fullItemsList)
        {
            fullItemsList = calnotorChecker.GetOnlyValidPaths(fullItemsList);
            fullItemsList = PrePrepareItemsList(fullItemsList);

            return GetFilesList(fullItemsList)
                .Where(item => !item.Name.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase) && item.PinState != PinState.PinStatePinned)
                .Select(item => item.Name).ToList();
        }

        public IEnumerable<string> GetPinedApps(IEnumerable<string> fullItemsList)
        {
            fullItemsList = calnotorChecker.GetOnlyValidPaths(fullItemsList);
            //preprocessing
            fullItemsList = PrePrepareItemsList(fullItemsList);

            // The service call takes no paths, so the whole pinned-application list is fetched and
            // each selected path is matched against it.
            IEnumerable<PinApplication> appsList = GetAppsList(fullItemsList);
            List<string> pinedApps = new List<string>();

            foreach (string path in fullItemsList)
            {
                //only if pined and only .exe
                if (path.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Matching lowercases both sides, so C:\App\Run.exe and c:\app\run.exe count
                    // as the same application.
                    PinApplication app = appsList.FirstOrDefault(a => a.ExecutablePath.ToLower() == path.ToLower());
                    // The LocalPath form, not the raw path, is what gets returned.
                    string appUri = new Uri(path).LocalPath;

                    if (app != null)
                    {
                        pinedApps.Add(appUri);
                    }
                }
            }

            return pinedApps;
        }

        public IEnumerable<string> GetUnpinedApps(IEnumerable<string> fullItemsList)
        {
            fullItemsList = calnotorChecker.GetOnlyValidPaths(fullItemsList);
            //preprocessing
            fullItemsList = PrePrepareItemsList(fullItemsList);

            IEnumerable<PinApplication> appsList = GetAppsList(fullItemsList);
            List<string> unpinedApps = new List<string>();

            foreach (string path in fullItemsList)
            {
                //only if .exe
                if (path.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
                {
                    PinApplication app = appsList.FirstOrDefault(a => a.ExecutablePath.ToLower() == path.ToLower());
                    string appUri = new Uri(path).LocalPath;

                    if (app == null)
                    {
                        unpinedApps.Add(appUri);
                    }
                }
            }

            return unpinedApps;
        }

        public bool ShowPin(IEnumerable<string> fullItemsList)
        {
            // Selections of 16 or more paths skip the service queries and show the entry
            // unconditionally; with 15 or fewer the answer depends on what the service reports.
            if (fullItemsList.Count() >= 16)
                return true;

            var unpinedFiles = GetUnpinedFiles(fullItemsList);
            var unpinedApps = GetUnpinedApps(fullItemsList);

            // Example: a selection of a.txt reported unpinned plus run.exe missing from the pinned
            // list yields true from either half.
            if (unpinedFiles != null && unpinedFiles.Count() > 0 ||
                unpinedApps != null && unpinedApps.Count() > 0)
                return true;

            return false;
        }

        public bool ShowUnpin(IEnumerable<string> fullItemsList)
        {
            if (fullItemsList.Count() >= 16)
                return true;

            var pinedFiles = GetPinedFiles(fullItemsList);
            var pinedApps = GetPinedApps(fullItemsList);

            if (pinedFiles != null && pinedFiles.Count() > 0 ||
                pinedApps != null && pinedApps.Count() > 0)
                return true;

            return false;
        }

        private IEnumerable<string> PrePrepareItemsList(IEnumerable<string> fullItemsList)
        {
            // Returns its argument unchanged.
            return fullItemsList;
        }

        private IEnumerable<PinFile> GetFilesList(IEnumerable<string> selectedItems)
        {
            IEnumerable<PinFile> filesList = null;

            try
            {
                filesList = pinningApi.GetFilesDirectoriesStatus(selectedItems);
            }
            catch (Exception ex)
            {
                Log4NetMediator.Logger.Error(ex.Message);

                // With the file service down, both file lists come back empty, so ShowPin and
                // ShowUnpin rely only on the application lists.
                return new List<PinFile>();
            }
            return filesList;
        }

        private IEnumerable<PinApplication> GetAppsList(IEnumerable<string> selectedItems)
        {
            IEnumerable<PinApplication> appsList = null;
            try
            {
                appsList = pinningApi.GetPinnedApplicationsWithHardLinks();
            }
            catch (Exception ex)
            {
                Log4NetMediator.Logger.Error(ex.Message);

                // As with files: a service failure yields an empty list, so no application counts
                // as pinned.
                return new List<PinApplication>();
            }
            return appsList;
        }
    }
}
