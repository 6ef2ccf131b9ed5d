using System;
using SolutionCenter.Properties;
using SolutionCenter.DataClasses;

namespace SolutionCenter
{
    /// <summary>
    /// Systemconfiguration class
    /// </summary>
    [Serializable]
    public class SysConfig
    {
        #region constructors
        /// <summary>
        /// Constructor creating instances of backupConfiguration, accessConfiguration & serverConfiguration
        /// </summary>
        public SysConfig()
        {
            // Each section is created up front, so a new configuration never has null sections.
            // XmlSerializer also runs this constructor, so sections missing from a saved file keep
            // these defaults.
            BackupConfig = new BackupConfiguration();
            AccessConfig = new AccessConfiguration();
            ServerConfig = new ServerConfiguration();
        }
        #endregion

        #region properties
        /// <summary>
        /// BackupConfiguration of the SolutionCenter
        /// </summary>
        public BackupConfiguration BackupConfig { get; set; }

        /// <summary>
        /// Accessconfiguration of the SolutionCenter
        /// </summary>
        public AccessConfiguration AccessConfig { get; set; }

        /// <summary>
        /// Serverconfiguration of the SolutionCenter
        /// </summary>
        public ServerConfiguration ServerConfig { get; set; }
        #endregion

    }
}
