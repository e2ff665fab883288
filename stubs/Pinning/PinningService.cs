// Stand-in for the Calnotor pinning service and its cache device, which these machines lack. It
// keeps the pinned files, directories and applications in memory and counts their sizes against
// the cache's capacity. Settings, read from the environment at each call:
//   CALNOTOR_VOLUME      the pinning volume (default: the root of the temp folder)
//   CALNOTOR_CACHE_BYTES the cache's capacity in bytes (default: 16 GiB)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Intel.Calnotor.Pinning
{
    internal class PinningService : IPinningServiceApi
    {
        private const long DefaultCacheBytes = 16L * 1024 * 1024 * 1024;

        private readonly object _stateLock = new object();
        /// <summary>
        /// Pinned paths with the bytes that each takes in the cache.
        /// </summary>
        private readonly Dictionary<string, long> _pinnedFiles = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, long> _pinnedApps = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<FilePinnedEventArgs> FilePinnedEvent;

        public PinInfo GetPinningInfo()
        {
            string volume = Environment.GetEnvironmentVariable("CALNOTOR_VOLUME");
            if (string.IsNullOrEmpty(volume))
                volume = Path.GetPathRoot(Path.GetTempPath());

            // A missing volume means that the cache was never configured.
            return new PinInfo
            {
                VolumeName = volume,
                PinAvailability = Directory.Exists(volume) ? PinAvailability.PinAvailable : PinAvailability.PinUnavailable
            };
        }

        public List<PinFile> GetFilesDirectoriesStatus(IEnumerable<string> files)
        {
            lock (_stateLock)
            {
                return files.Select(path => new PinFile
                {
                    Name = path,
                    PinState = _pinnedFiles.ContainsKey(path) ? PinState.PinStatePinned : PinState.PinStateUnpinned
                }).ToList();
            }
        }

        public IPinnedFilesCollection GetPinnedFilesDirectories()
        {
            lock (_stateLock)
            {
                return new PinnedFilesCollection(_pinnedFiles.Keys.Select(path => new PinFile { Name = path, PinState = PinState.PinStatePinned }));
            }
        }

        public List<PinApplication> GetPinnedApplications()
        {
            lock (_stateLock)
            {
                return _pinnedApps.Keys.Select(path => new PinApplication { ExecutablePath = path }).ToList();
            }
        }

        /// <summary>
        /// There are no hard links to follow here, so this is the same list.
        /// </summary>
        public List<PinApplication> GetPinnedApplicationsWithHardLinks()
        {
            return GetPinnedApplications();
        }

        public void PinFilesDirectories(IEnumerable<string> paths)
        {
            double fill;
            lock (_stateLock)
            {
                fill = Pin(_pinnedFiles, paths);
            }
            FilePinnedEvent?.Invoke(this, new FilePinnedEventArgs());
            WarnIfNearlyFull(fill);
        }

        public void PinApplication(string applicationName)
        {
            double fill;
            lock (_stateLock)
            {
                fill = Pin(_pinnedApps, new[] { applicationName });
            }
            WarnIfNearlyFull(fill);
        }

        public void UnpinFilesDirectories(IEnumerable<string> paths)
        {
            lock (_stateLock)
            {
                foreach (string path in paths)
                    _pinnedFiles.Remove(path);
            }
            FilePinnedEvent?.Invoke(this, new FilePinnedEventArgs());
        }

        public void UnpinFilesDirectories(IEnumerable<PinFile> items)
        {
            UnpinFilesDirectories(items.Select(item => item.Name));
        }

        public void UnpinApplication(string applicationName)
        {
            lock (_stateLock)
            {
                _pinnedApps.Remove(applicationName);
            }
        }

        /// <summary>
        /// Unpins every file and directory; applications stay pinned.
        /// </summary>
        public void ResetFileCache()
        {
            lock (_stateLock)
            {
                _pinnedFiles.Clear();
            }
            FilePinnedEvent?.Invoke(this, new FilePinnedEventArgs());
        }

        public FileCacheStatus GetFileCacheStatus()
        {
            return new FileCacheStatus();
        }

        /// <summary>
        /// There is no cache device here to migrate the pinned data to.
        /// </summary>
        public void TriggerMigration()
        {
        }

        public bool IsServiceRunning()
        {
            return true;
        }

        /// <summary>
        /// Pins the paths not pinned yet, all or none: a pin that would pass the capacity pins
        /// nothing.
        /// </summary>
        /// <returns>How full the cache is after the pin, 0 when nothing new was pinned.</returns>
        private double Pin(Dictionary<string, long> pinned, IEnumerable<string> paths)
        {
            var added = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
            foreach (string path in paths.Where(p => !pinned.ContainsKey(p)))
                added[path] = SizeOnDisk(path);
            if (added.Count == 0)
                return 0;

            long capacity = CacheCapacity();
            long used = _pinnedFiles.Values.Sum() + _pinnedApps.Values.Sum() + added.Values.Sum();
            if (used > capacity)
                throw new PinException(PinError.InsufficientMemory, $"Pinning needs {used} bytes of the cache's {capacity}");

            foreach (var item in added)
                pinned[item.Key] = item.Value;
            return (double)used / capacity;
        }

        private static void WarnIfNearlyFull(double fill)
        {
            if (fill > 0.9)
                throw new PinException(PinError.Cache90PercentErorr, $"Cache is {fill:P0} full");
        }

        private static long SizeOnDisk(string path)
        {
            if (Directory.Exists(path))
                return Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length);
            if (File.Exists(path))
                return new FileInfo(path).Length;
            throw new PinException(PinError.InternalError, $"{path} does not exist");
        }

        private static long CacheCapacity()
        {
            long capacity;
            return long.TryParse(Environment.GetEnvironmentVariable("CALNOTOR_CACHE_BYTES"), out capacity) ? capacity : DefaultCacheBytes;
        }

        private class PinnedFilesCollection : List<PinFile>, IPinnedFilesCollection
        {
            public PinnedFilesCollection(IEnumerable<PinFile> files) : base(files)
            {
            }
        }
    }
}
