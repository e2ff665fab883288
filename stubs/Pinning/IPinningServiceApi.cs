// Stand-in for the client API of the Calnotor pinning service, which these machines lack; the
// members are the ones that the extension calls.
using System;
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning
{
    /// <summary>
    /// The pinning service as the extension sees it.
    /// </summary>
    public interface IPinningServiceApi
    {
        /// <summary>
        /// Raised after files or directories are pinned or unpinned.
        /// </summary>
        event EventHandler<FilePinnedEventArgs> FilePinnedEvent;

        FileCacheStatus GetFileCacheStatus();

        /// <summary>
        /// One entry per path asked, in the same order, pinned or not.
        /// </summary>
        List<PinFile> GetFilesDirectoriesStatus(IEnumerable<string> files);

        List<PinApplication> GetPinnedApplications();

        List<PinApplication> GetPinnedApplicationsWithHardLinks();

        IPinnedFilesCollection GetPinnedFilesDirectories();

        PinInfo GetPinningInfo();

        void PinApplication(string applicationName);

        void PinFilesDirectories(IEnumerable<string> paths);

        void ResetFileCache();

        void TriggerMigration();

        void UnpinApplication(string applicationName);

        void UnpinFilesDirectories(IEnumerable<string> paths);

        void UnpinFilesDirectories(IEnumerable<PinFile> items);

        bool IsServiceRunning();
    }

    /// <summary>
    /// Hands out the one pinning service of the process.
    /// </summary>
    public class PinningServiceApiFactory
    {
        public static PinningServiceApiFactory Instance { get; } = new PinningServiceApiFactory();

        private readonly IPinningServiceApi _pinningService = new PinningService();

        public IPinningServiceApi GetPinningApi()
        {
            return _pinningService;
        }
    }
}
