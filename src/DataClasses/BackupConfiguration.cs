using System;
using System.Collections.Generic;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object which is used to save settings for the backup part
    /// </summary>
    [Serializable]
    public class BackupConfiguration
    {
        #region constructors
        #endregion

        #region properties
        /// <summary>
        /// Property which activates or deactivates the Backup-Automatic
        /// </summary>
        public bool BackUpManagerEnabled { get; set; }

        /// <summary>
        /// List which contains the different Backup-Objects
        /// </summary>
        public List<Backup> Backups = new List<Backup>();
        #endregion
    }
}
