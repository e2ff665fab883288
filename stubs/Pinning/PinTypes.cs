// Stand-in for the data types of the Calnotor pinning service's client API, which these machines
// lack.
using System;
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning
{
    public enum PinAvailability
    {
        PinAvailable,
        PinUnavailable
    }

    /// <summary>
    /// Whether pinning is available and on which volume.
    /// </summary>
    public class PinInfo
    {
        public PinAvailability PinAvailability { get; set; }
        public string VolumeName { get; set; }
    }

    public enum PinState
    {
        PinStateUnpinned,
        PinStatePinned
    }

    /// <summary>
    /// Pin state of a file or directory.
    /// </summary>
    public class PinFile
    {
        public string Name { get; set; }
        public PinState PinState { get; set; }
    }

    /// <summary>
    /// A pinned application, named by its executable.
    /// </summary>
    public class PinApplication
    {
        public string ExecutablePath { get; set; }
    }

    /// <summary>
    /// The pinned files and directories.
    /// </summary>
    public interface IPinnedFilesCollection : IEnumerable<PinFile>
    {
    }

    public class FileCacheStatus
    {
    }

    public class FilePinnedEventArgs : EventArgs
    {
    }

    public enum PinError
    {
        InternalError,
        InsufficientMemory,
        Cache90PercentErorr
    }

    /// <summary>
    /// A failed or warned pinning call; InternalError tells which.
    /// </summary>
    public class PinException : Exception
    {
        public PinException(PinError internalError, string message) : base(message)
        {
            InternalError = internalError;
        }

        public PinError InternalError { get; }
    }
}
