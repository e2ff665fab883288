/*
 * Caches pin status and pinning availability for the icon overlay. File pin states live in a
 * static CacheBuffer shared by every instance. It is filled from the service on a cache miss and
 * cleared whenever the service raises FilePinnedEvent or availability changes. Availability is
 * queried only while it is believed off, at most every 30 seconds, and a failed status fetch
 * triggers a background recheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Intel.Calnotor.Pinning.ShellExt
{
    class PinningControl : IPinningControl
    {
        private const int PinnigStatusCheckPeriod_Seconds = 30;

        private IPinningServiceApi _pinningApi;
        private bool _isPinningAvailable;
        /// <summary>
        /// Static and shared across instances, so every access goes through lock (_filePinCache),
        /// including from the background availability check.
        /// </summary>
        private static CacheBuffer<string, PinFile> _filePinCache = new CacheBuffer<string, PinFile>(recordCapacity: 3000);
        private DateTime _lastStatusUpdate = DateTime.MinValue;
        private string _calnotorVolume = "";

        public PinningControl(IPinningServiceApi pinningApi = null)
        {
            _pinningApi = pinningApi ?? PinningServiceApiFactory.Instance.GetPinningApi();
            _pinningApi.FilePinnedEvent += FilePinnedEvent;
        }

        public PinApplication GetAppPinStatus(string appPath)
        {
            // Uses an exact string match here, while the list overload compares paths with
            // PathHelper.ArePathsEqual.
            return _pinningApi.GetPinnedApplicationsWithHardLinks().FirstOrDefault(x => x.ExecutablePath == appPath);
        }

        public List<PinApplication> GetAppPinStatus(IEnumerable<string> appPaths)
        {
            return _pinningApi.GetPinnedApplicationsWithHardLinks().Where(app => appPaths.Any(path => { return PathHelper.ArePathsEqual(app.ExecutablePath, path); })).ToList();
        }

        public PinFile GetFilePinStatus(string path)
        {
            return GetFilePinStatus(new List<string>() { path })[0];
        }

        public List<PinFile> GetFilePinStatus(IEnumerable<string> paths)
        {
            lock (_filePinCache)
            {
                // A single uncached path sends the whole list to the service. Entries are cached
                // by the Name the service returns, so a later cache hit needs the requested path
                // to equal that Name.
                if (paths.Any(p => !_filePinCache.ContainsKey(p)))
                {
                    try
                    {
                        var results = _pinningApi.GetFilesDirectoriesStatus(paths);
                        results.ForEach(x => { _filePinCache.CacheValue(x.Name, x); });
                        return results;
                    } 
                    catch (PinException e)
                    {
                        // Runs CheckPinningState on a task and then falls through to the throw
                        // below.
                        ScheduleCheckPinningState();
                        Log4NetMediator.Logger.Error($"Failed to fetch file status ({e.InternalError}), paths: {string.Join(" ,", paths)}");
                    }
                }
                else 
                    return paths.Select(x => _filePinCache.Read(x)).ToList(); 
            }
            throw new PinException(PinError.InternalError, "Error resolving file list status");
        }

        private void FilePinnedEvent(Object sender, FilePinnedEventArgs e)
        {
            lock (_filePinCache)
            {
                _filePinCache.InvalidateCache();
            }
        }

        public bool IsPinningAvailable
        {
            get
            {
                if (ShouldCheckPinningState())
                    return CheckPinningState();
                else 
                    return _isPinningAvailable;
            }
        }

        private bool ShouldCheckPinningState()
        {
            // Once pinning is available, the flag is served without rechecking until a failure
            // path calls CheckPinningState. While it is off and was checked at t=0, a read at
            // t=10s returns false and a read at t=31s queries the service.
            return !_isPinningAvailable && (DateTime.Now - _lastStatusUpdate > TimeSpan.FromSeconds(PinnigStatusCheckPeriod_Seconds));
        }

        private void ScheduleCheckPinningState()
        {
            Task.Run(() => { return CheckPinningState(); });
        }

        private bool CheckPinningState()
        {
            bool wasAvailable = _isPinningAvailable;

            try
            {
                var status = _pinningApi.GetPinningInfo();
                _isPinningAvailable = status.PinAvailability == PinAvailability.PinAvailable;
                _calnotorVolume = status.VolumeName;
                // Set only after a successful query, so after a PinException every later read past
                // the period checks again.
                _lastStatusUpdate = DateTime.Now;
                Log4NetMediator.Logger.Info($"Checked pinning state: {_isPinningAvailable}");
            }
            catch (PinException e)
            {
                Log4NetMediator.Logger.Warn($"Failed to verify pinning availablity ({e.InternalError})");
                _isPinningAvailable = false;
            }

            if (wasAvailable != _isPinningAvailable)
            {
                // Under the cache lock, since this can run on a background task.
                lock (_filePinCache)
                {
                    _filePinCache.InvalidateCache();
                }
            }

            return _isPinningAvailable;
        }

        public string CalnotorVolume
        {
            get { return _calnotorVolume; }
        }
    }
}
