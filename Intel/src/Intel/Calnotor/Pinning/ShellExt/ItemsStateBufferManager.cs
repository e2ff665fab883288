using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using log4net;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// This class manages a buffer of paths and Boolean flags - ShowPin.
    /// It uses the logic developped in CalnotorAvailabilityChecker and PinningServiceApi
    /// </summary>
    public class ItemsStateBufferManager
    {
        #region Private members
        /// <summary>
        /// Entries older than this are re-queried from the pinning service on the next lookup.
        /// </summary>
        private readonly TimeSpan UpdatePeriod = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Keys compare case-insensitively, so paths differing only in case share one entry; the
        /// comparer orders entries by LastUpdate.
        /// </summary>
        private CircularDictBuffer<string, ShowPinLastUpdate> showPinBuffer
            = new CircularDictBuffer<string, ShowPinLastUpdate>(BUFFER_CAPACITY,
            StringComparer.InvariantCultureIgnoreCase, new PairPathShowPinComparer());
        static readonly IPinningServiceApi pinningApi = new EvleTixPinningApiWrapper(false, new ItemsListManager());
        static readonly CalnotorAvailabilityChecker calnotorChecker = CalnotorAvailabilityChecker.Instance;
        /// <summary>
        /// Upper bound on the number of entries the buffer holds.
        /// </summary>
        private const int BUFFER_CAPACITY = 3000; // Max size
        /// <summary>
        /// One query batch carries at most this many paths: 199 folder files plus the requested
        /// path makes 200.
        /// </summary>
        private const int ONE_MESSAGE_CAPACITY = 200; // Max messages size
        #endregion

        /// <summary>
        /// Indicates if the Pin Icon should be shown for the item with a given path.
        /// Also maintains the buffer up to date in these respects:
        /// 1.) If the path is not in the buffer, or the buffer item needs update (by calling IsValidPath)
        /// 2.) if there is room to update buffer items in the same folder
        ///     then all the folder items that are not already pinned, will be updated too.
        ///     Otherwise, the folders items will be updated upon Pin/Unpin action only.
        /// 3.) If the path is an .exe the Pinned Applications are also updated.
        /// </summary>
        /// <param name="path">path=Full path to an item (file or directory) that need to know if the pin icon need to be shown</param>
        /// <returns>true, if the pin icon should be shown, otherwise - false</returns>
        public bool GetShowPin(string path)
        {
            // Invalid paths never reach the buffer or the service and always show no pin.
            if (!calnotorChecker.IsPathValid(path))
                return false;
            
            DateTime now = DateTime.Now;
            // A missing entry or one older than UpdatePeriod triggers a refresh of the whole
            // folder batch, not just this path.
            if (!showPinBuffer.ContainsKey(path) || showPinBuffer[path].LastUpdate + UpdatePeriod < now)
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(new FileInfo(path).Directory.FullName);
                var pathsValid = directoryInfo.EnumerateFiles().Take(ONE_MESSAGE_CAPACITY - 1).Select(f => f.FullName);
                // The requested path is added in case the 199-file slice missed it; the
                // case-insensitive union keeps it from appearing twice.
                pathsValid = pathsValid.Union(new List<string>() { path }, StringComparer.InvariantCultureIgnoreCase); 
                UpdateBuffer(pathsValid, now);
            }
            // update applications for exe files
            if (path.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
            {
                // Pinned applications are written as pinned with a fresh time on every .exe
                // lookup, even when the entry was current.
                var limitedPinnedExePaths = pinningApi.GetPinnedApplications().Select(a => a.ExecutablePath);
                SetItemsStatus(limitedPinnedExePaths, true);
            }
            // Indexing assumes the refresh stored this path; a path the service did not report is
            // absent from the buffer.
            return showPinBuffer[path].ShowPin; // if is valid (not in the buffer perhaps) return updated ShowPin buffer
        }

        /// <summary>
        /// Set the paths items with the given status and fresh date time in the buffer.
        /// </summary>
        /// <param name="paths"> List of items to save in buffer</param>
        /// <param name="showPin">Indicates whether to show the pin icon</param>
        public void SetItemsStatus(IEnumerable<string> paths, bool showPin)
        { 
            // add the updated items to the buffer
            DateTime now = DateTime.Now;
            // Only valid paths are stored, matching the filter GetShowPin applies before reading.
            foreach (var path in calnotorChecker.GetOnlyValidPaths(paths))
            {
                showPinBuffer.Add(path, new ShowPinLastUpdate { ShowPin = showPin, LastUpdate = now });
            }
        }

        /// <summary>
        /// Marks the items obsolete.
        /// </summary>
        /// <param name="paths">List of paths associated with specific items</param>
        public void MarkItemsObsolete(List<string> paths)
        {
            foreach (var path in calnotorChecker.GetOnlyValidPaths(paths))
            {
                if (showPinBuffer.ContainsKey(path))
                {
                    // The minimum DateTime makes the entry stale, so the next GetShowPin refreshes
                    // its folder.
                    showPinBuffer[path].LastUpdate = default(DateTime);
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Updates the buffer.
        /// </summary>
        /// <param name="paths">Sequence of paths to update buffer items.</param>
        /// <param name="now">Now as DateTime object to avoid multiple calls to DateTime.Now.</param>
        private void UpdateBuffer(IEnumerable<string> paths, DateTime now)
        {
            var pathsInfo = pinningApi.GetFilesDirectoriesStatus(calnotorChecker.GetOnlyValidPaths(paths));
            foreach (var pathInfo in pathsInfo)
            {
                // Any state other than Pinned gives no pin.
                bool showPin = pathInfo.PinState == PinState.PinStatePinned;
                // The key is the name the service returned, which must match the requested path
                // case-insensitively to be found.
                showPinBuffer.Add(pathInfo.Name, new ShowPinLastUpdate { ShowPin = showPin, LastUpdate = now });
            }
        }

        #endregion
    }
}
