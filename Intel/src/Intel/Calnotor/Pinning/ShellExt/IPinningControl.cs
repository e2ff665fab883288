using System;
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Queries pinning availability and the pin state of files and applications.
    /// </summary>
    interface IPinningControl
    {
        /// <summary>
        /// Returns if Calnotor Pinning Service/Pinning driver are installed and up and running
        /// </summary>
        bool IsPinningAvailable { get; }

        /// <summary>
        /// Returns name of Calnotor volume, if no Calnotor Pinning volume exists pinning cannot be processed.
        /// Not existing Pinning volume means that Calnotor Memory/Storage Cache has never been configured (never turned on)
        /// or all storage devices are cache capable (all Calnotor + all Data Store disks are added into Calnotor Storage Acceleration/Memory Cache) 
        /// </summary>
        string CalnotorVolume { get; }

        #region GetStatus
        /// <summary>
        /// Returns Files pin details
        /// </summary>
        /// <param name="paths">Files paths</param>
        /// <returns>Pin details per file path</returns>
        List<PinFile> GetFilePinStatus(IEnumerable<string> paths);

        /// <summary>
        /// Returns File pin details
        /// </summary>
        PinFile GetFilePinStatus(string path);

        /// <summary>
        /// Returns App status
        /// </summary>
        /// <param name="appPaths">App paths</param>
        /// <returns>Pin details per app path</returns>
        List<PinApplication> GetAppPinStatus(IEnumerable<string> appPaths);

        /// <summary>
        /// Returns app pin details, app contains one or more files with .exe file as start point of app
        /// </summary>
        PinApplication GetAppPinStatus(string appPath);

        #endregion
    }
}
