/*
 * Builds the list of extra files to pin with a selected .exe so that the app loads faster. An .exe
 * whose folder exists gets a PreFetchingItemsCollection marked Proccessing. The collection then
 * gathers the files in that folder and in each of its direct subfolders, and adds up their sizes.
 * Once the total passes SMALL_APP_SIZE, or any file-system call throws, the status turns to
 * NotToUse and every later step stops. Otherwise the status is closed as ReadyToRead, and in each
 * case the caller gets whatever the collection returns.
 */
using Intel.Calnotor.Pinning.ShellExt;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Collects and provides collection of items which shoud be additionaly pinned for decreasing app loading time
    /// </summary>
    public class PreFetchingItemsCollector : IPreFetchingItemsCollector
    {
        // directory with .exe file will be pinned and after loading some files from this directory will be pinned to calnotor too
        // if larger directory .exe file loading executes very long
        public const long SMALL_APP_SIZE = (100 * 1024 * 1024);

        /// <summary>
        /// Every file-system query goes through this provider, so any exception it throws lands in
        /// the catch blocks below and marks the collection NotToUse.
        /// </summary>
        private IFileDirAccessProvider fileDirAccessProvider;

        public PreFetchingItemsCollector(IFileDirAccessProvider _fileDirAccessProvider)
        {
            this.fileDirAccessProvider = _fileDirAccessProvider;
        }

        /// <summary>
        /// The walk and the closing step run only for a collection that started as Proccessing; a
        /// non-.exe or missing path goes straight to the return with status NotToUse.
        /// </summary>
        public List<string> GetPreFechingCollection(string filePath)
        {
            PreFetchingItemsCollection prefetchingCollection =  InitializePreFetchingCollection(filePath);
            if (PreFechingCollectionStatus.Proccessing == prefetchingCollection.CollectionStatus)
            {
                ProccessPreFechingCollection(prefetchingCollection, prefetchingCollection.RootFolder);
                ClosePreFechingCollectionProcessing(prefetchingCollection);
            }

            return prefetchingCollection.GetPreFechingCollection();
        }

        private PreFetchingItemsCollection InitializePreFetchingCollection(string filePath)
        {
            // The extension test ignores case, so "Setup.EXE" is accepted, while a path such as
            // "readme.txt" is rejected without any disk access.
            if (!filePath.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
            {
                return new PreFetchingItemsCollection(filePath, string.Empty, PreFechingCollectionStatus.NotToUse);
            }

            try
            {
                string rootFolder = fileDirAccessProvider.GetDirectoryName(filePath);

                // The folder and the file itself must both exist; if either is missing, the
                // collection is marked NotToUse with an empty root folder.
                if (!fileDirAccessProvider.DirectoryExists(rootFolder) ||
                    !fileDirAccessProvider.FileExists(filePath))
                {
                    return new PreFetchingItemsCollection(filePath, string.Empty, PreFechingCollectionStatus.NotToUse);
                }

                return new PreFetchingItemsCollection(filePath, rootFolder, PreFechingCollectionStatus.Proccessing);
            }
            catch (Exception ex)
            {
                Log4NetMediator.Logger.Error(ex.Message);

                return new PreFetchingItemsCollection(filePath, string.Empty, PreFechingCollectionStatus.NotToUse);
            }
        }

        /// <summary>
        /// The root's own files are added first and its subfolders second, so a large root can
        /// reach the size limit before any subfolder is enumerated.
        /// </summary>
        private void ProccessPreFechingCollection(PreFetchingItemsCollection prefetchingCollection, string currentFolder)
        {
            UpdateByFilesFromCurrentFolder(prefetchingCollection, currentFolder);
            UpdateBySubfoldersFromCurrentFolder(prefetchingCollection, currentFolder);
        }

        /// <summary>
        /// The status guard makes this a no-op once the limit has been passed, including when it is
        /// called for later subfolders.
        /// </summary>
        private void UpdateByFilesFromCurrentFolder(PreFetchingItemsCollection prefetchingCollection ,string currentFolder)
        {
            if (PreFechingCollectionStatus.Proccessing != prefetchingCollection.CollectionStatus)
            {
                return;
            }

            try
            {
                var files = fileDirAccessProvider.EnumerateFiles(currentFolder);
                foreach (var file in files)
                {
                    prefetchingCollection.AddItem(file, fileDirAccessProvider.GetFileSize(file));
                    // The file that crosses the limit has already been added before the check. The
                    // comparison is strict, so a total of exactly 104,857,600 bytes (100 MiB)
                    // still counts as small. With 60 MiB and then 50 MiB, the total reaches 110
                    // MiB and the walk stops.
                    if (prefetchingCollection.ItemsSize > SMALL_APP_SIZE)
                    {
                        prefetchingCollection.CollectionStatus = PreFechingCollectionStatus.NotToUse;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one logs the whole exception object rather than
                // only its message.
                prefetchingCollection.CollectionStatus = PreFechingCollectionStatus.NotToUse;
                Log4NetMediator.Logger.Error(ex);
            }   
        }

        /// <summary>
        /// Only direct subfolders of the given folder are visited, and only their files are added,
        /// so files two or more levels below the root never enter the collection.
        /// </summary>
        private void UpdateBySubfoldersFromCurrentFolder(PreFetchingItemsCollection prefetchingCollection, string currentFolder)
        {
            if (PreFechingCollectionStatus.Proccessing != prefetchingCollection.CollectionStatus)
            {
                return;
            }

            try
            {
                var directories = fileDirAccessProvider.EnumerateDirectories(currentFolder);
                foreach (var directory in directories)
                {
                    UpdateByFilesFromCurrentFolder(prefetchingCollection, directory);

                    // This stops enumerating further subfolders as soon as one subfolder's files
                    // push the total over the limit or cause an error.
                    if (PreFechingCollectionStatus.Proccessing != prefetchingCollection.CollectionStatus)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                prefetchingCollection.CollectionStatus = PreFechingCollectionStatus.NotToUse;
                Log4NetMediator.Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Only a collection still in Proccessing becomes ReadyToRead; a NotToUse status is left as
        /// it is.
        /// </summary>
        private void ClosePreFechingCollectionProcessing(PreFetchingItemsCollection prefetchingCollection)
        {
            if (PreFechingCollectionStatus.Proccessing == prefetchingCollection.CollectionStatus)
            {
                prefetchingCollection.CollectionStatus = PreFechingCollectionStatus.ReadyToRead;
            }
        }
    }
}
