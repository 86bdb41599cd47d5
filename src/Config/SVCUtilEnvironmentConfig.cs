/*
 * Locates installed Windows SDK and Silverlight SDK folders under the 32-bit Program Files folder
 * and keeps only the version folders that hold the matching service utility executable. One lazily
 * created instance serves all callers, and its folder properties are recomputed on each read. Each
 * Available method scans the immediate subfolders of its root and returns one DirectoryReference
 * per qualifying folder. It stores the version folder itself rather than the tool folder, so
 * callers append the tool's relative path again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SVCUtilGenerator.Classes;

namespace SVCUtilGenerator.Config
{
    public class SVCUtilEnvironmentConfig
    {
        #region Private Members
        private static SVCUtilEnvironmentConfig _instance;
        #endregion 
        #region Public Properties
        public static SVCUtilEnvironmentConfig Instance
        {
            get
            {
                // Built on the first read of Instance and returned unchanged on every later read.
                if (_instance == null)
                {
                    _instance = new SVCUtilEnvironmentConfig();
                }
                return _instance;
            }
        }
        public string DotNetFolder
        {
            get
            {
                return Path.Combine(ProgramFilesFolder, @"Microsoft SDKs\Windows");
            }
        }
        public string ProgramFilesFolder
        {
            // ProgramFilesX86 resolves to the 32-bit Program Files folder on 64-bit Windows and to
            // the only Program Files folder on 32-bit Windows.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86); }
        }
        public string SilverlightFolder
        {
            get
            {
                return Path.Combine(ProgramFilesFolder, @"Microsoft SDKs\Silverlight");
            }
        }
        #endregion

        #region Internal Methods
        internal List<DirectoryReference> AvailableDotNetFolders()
        {
            var folderList = new List<DirectoryReference>();
            // GetDirectories throws if the SDK root folder is missing, so on such a machine this
            // call fails instead of returning an empty list.
            var folders = Directory.GetDirectories(DotNetFolder);
            foreach (var folder in folders)
            {
                var directory = new DirectoryInfo(folder);
                var subDirectory = Path.Combine(directory.FullName, @"bin\NETFX 4.0 Tools");
                if (Directory.Exists(subDirectory))
                {
                    if (File.Exists(subDirectory + @"\SvcUtil.exe"))
                    {
                        // The stored location is the version folder, not its tool subfolder;
                        // GetSVCUtilityFileName appends bin\NETFX 4.0 Tools\SvcUtil.exe to it
                        // again.
                        folderList.Add(new DirectoryReference { DirectoryLocation = folder });
                    }
                }
            }

            return folderList;
        }
        internal List<DirectoryReference> AvailableSilverlightFolders()
        {
            var folderList = new List<DirectoryReference>();
            // Same scan as above, but a version folder qualifies only when it has
            // Tools\SlSvcUtil.exe.
            var folders = Directory.GetDirectories(SilverlightFolder);
            foreach (var folder in folders)
            {
                var directory = new DirectoryInfo(folder);
                var subDirectory = Path.Combine(directory.FullName, "Tools");
                if (Directory.Exists(subDirectory))
                {
                    if (File.Exists(subDirectory + @"\SlSvcUtil.exe"))
                    {
                        folderList.Add(new DirectoryReference { DirectoryLocation = folder });
                    }
                }
            }
            return folderList;
        } 
        #endregion
    }
}
