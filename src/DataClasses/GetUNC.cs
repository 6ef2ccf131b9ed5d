/*
 * Turns a local path into its network (UNC) form. The path is checked for existence and readable
 * access rules, then its drive letter is looked up through the Windows networking API. The share
 * name returned replaces the drive letter. Any failure yields an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.IO;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Static object to convert local paths to UNC paths
    /// </summary>
    public static class GetUNC
    {
        #region DLLImports
        // Gets the Network Path of a mapped Drive
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Auto)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int remoteSize);
        #endregion

        #region static methods
        /// <summary>
        /// Static method to get a UNC path from a local path
        /// </summary>
        /// <param name="sPath"></param>
        /// <returns></returns>
        public static string ConvertToUNC(string sPath)
        {
            // A blank or whitespace-only path is answered with "" before any file system call.
            if (sPath.Trim().Length == 0)
            {
                return "";
            }
            string remotePath;
            DirectoryInfo directory = new DirectoryInfo(sPath);
            FileInfo file = new FileInfo(sPath);
            try
            {
                if (directory.Exists || file.Exists)
                {
                    // Building this object reads the path's access rules; if that throws, the
                    // catch below turns the result into "".
                    new DirectorySecurity(sPath, AccessControlSections.Access);
                    StringBuilder remoteName = new StringBuilder(500);
                    int remoteSize = remoteName.Capacity;
                    // Only the first two characters (for example "Z:") are sent, so a path mapped
                    // from Z: to \\srv\share as "Z:\Data" becomes "\\srv\share" + "\Data".
                    WNetGetConnection(sPath.Substring(0, 2), remoteName, ref remoteSize);
                    remotePath = remoteName.ToString();
                    // An empty buffer means the drive has no network mapping, so the local path is
                    // kept.
                    if (remotePath.Length <= 0)
                    {
                        return sPath.Trim();
                    }
                    return (remotePath + sPath.Substring(2)).Trim();
                }
                // Neither a file nor a folder exists at the path.
                return "";
            }
            catch (Exception)
            {
            }
            return "";
        }
        #endregion
    }

}
