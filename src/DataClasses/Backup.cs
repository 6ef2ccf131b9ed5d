using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// An object which represents a backup
    /// </summary>
    [Serializable]
    public class Backup
    {
        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Backup()
        {
            this.Name = "neues Backup";
            this.Intervall = BackupIntervall.täglich;
            this.SourceDirectory = "";
            this.DestinationDirectory = "";
            // A new backup is due at once, so the first ProcessBackup call runs it. A null
            // LastExecution means it has never run.
            this.NextExecution = DateTime.Now;
            this.LastExecution = null;
        }
        #endregion

        #region properties
        /// <summary>
        /// Property for the name of the Backup
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property for the intervall
        /// </summary>
        public BackupIntervall Intervall { get; set; }

        /// <summary>
        /// Property for the source directory
        /// </summary>
        public string SourceDirectory { get; set; }

        /// <summary>
        /// Property for the destination directory
        /// </summary>
        public string DestinationDirectory { get; set; }

        /// <summary>
        /// Property for the next execution DateTime
        /// </summary>
        public DateTime NextExecution { get; set; }

        /// <summary>
        /// Property for the last execution DateTIme
        /// </summary>
        public DateTime? LastExecution { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Public method to trigger the Backupprocess
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <returns></returns>
        public bool ProcessBackup(SysConfig sysConfig)
        {

            bool erg = true;
            // When the backup is not yet due, nothing happens and the call still reports success.
            if (this.NextExecution <= DateTime.Now)
            {
                Logger.Log("Backup", "BackupStarted", "Automatic", new AccessConfiguration.AccessValue());

                try
                {
                    // The entry in sysConfig is matched by Name, not by reference, so with
                    // duplicate names only the first one is advanced. Its schedule moves forward
                    // before copying, so a failed copy is not retried before the new
                    // NextExecution. Example: a daily backup run at 08:00 is next due at 08:00 the
                    // following day.
                    foreach (Backup backup in sysConfig.BackupConfig.Backups)
                    {
                        if (backup.Name == this.Name)
                        {
                            backup.LastExecution = DateTime.Now;
                            backup.NextExecution = DateTime.Now.Add(getTimeSpanForInterval(backup.Intervall));
                            break;
                        }
                    }
                    // The schedule is written only when the lock file could be created; the file
                    // copy below runs either way.
                    if (LockManager.Lock())
                        this.saveSysConfig(sysConfig);

                    LockManager.UnLock();

                    // Any exception from reading the folders or copying is logged and turns the
                    // result into false.
                    this.CopyFilesRecursively(new DirectoryInfo(this.SourceDirectory), new DirectoryInfo(this.DestinationDirectory));
                }
                catch (Exception e)
                {
                    Logger.LogError("Backup", "BackupFailed", "Automatic", "Msg:" + e.Message + "   Stacktrace: " + e.StackTrace, new AccessConfiguration.AccessValue());
                    erg = false;
                }
                finally
                {
                    LockManager.UnLock();
                }
            }
            return erg;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Private method to encrypt and save the current systemconfig
        /// </summary>
        /// <param name="systemConfiguration"></param>
        /// <returns></returns>
        private bool saveSysConfig(SysConfig systemConfiguration)
        {
            try
            {
                // The configuration is serialized as plain XML into a temporary file first,
                // because EncryptFile works from file to file.
                XmlSerializer ser = new XmlSerializer(typeof(SysConfig));

                // Ab diesem Punkt, Daten im System jedoch noch offen!

                string plainFile = Path.GetTempFileName();
                try
                {
                    TextWriter WriteFileStream = new StreamWriter(plainFile);

                    ser.Serialize(WriteFileStream, systemConfiguration);
                    WriteFileStream.Close();

                    String sKey = "CHANGEME"; // must be 8 bytes
                    string outFile = System.Windows.Forms.Application.StartupPath + "\\SysConfig.dat";

                    // EncryptFile deletes the plain file itself. The Delete in finally still
                    // covers failures before that point and does nothing on a missing file.
                    EncryptDecrypt.EncryptFile(plainFile, outFile, sKey);
                }
                finally
                {
                    File.Delete(plainFile);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and reported as false instead of thrown.
                Logger.LogError("FatalError - Saving - SysConfig", "BACKUP", "[SolutionCenterConfig]", "Msg:" + e.Message + "   Stacktrace: " + e.StackTrace, new AccessConfiguration.AccessValue());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Recursiv method to copy source folder to destination folder
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            // Folders are created before recursing, so empty source folders also appear in the
            // target. Existing target files are overwritten, and files that exist only in the
            // target are left in place.
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));
            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(System.IO.Path.Combine(target.FullName, file.Name), true);
        }

        /// <summary>
        /// Private method to get the timespan for the chosen intervall
        /// </summary>
        /// <param name="backupIntervall"></param>
        /// <returns></returns>
        private TimeSpan getTimeSpanForInterval(BackupIntervall backupIntervall)
        {
            // Maps the interval to the distance between runs. For example, alle2Stunden gives
            // 2:00:00 and wöchentlich gives 7.00:00:00. Unknown values fall back to one hour.
            TimeSpan retVal;
            switch (backupIntervall)
            {
                case BackupIntervall.alle10Minuten:
                    retVal = new TimeSpan(0, 10, 0);
                    break;
                case BackupIntervall.stündlich:
                    retVal = new TimeSpan(1, 0, 0);
                    break;
                case BackupIntervall.alle2Stunden:
                    retVal = new TimeSpan(2, 0, 0);
                    break;
                case BackupIntervall.täglich:
                    retVal = new TimeSpan(1, 0, 0, 0);
                    break;
                case BackupIntervall.alle2Tage:
                    retVal = new TimeSpan(2, 0, 0, 0);
                    break;
                case BackupIntervall.wöchentlich:
                    retVal = new TimeSpan(7, 0, 0, 0);
                    break;
                default:
                    retVal = new TimeSpan(1, 0, 0);
                    break;
            }
            return retVal;
        }
        #endregion
    }

    /// <summary>
    /// Enumeration which represents the intervall values
    /// </summary>
    public enum BackupIntervall
    {
        /// <summary>
        /// XmlSerializer stores these by name, so renaming a member breaks reading existing
        /// configurations.
        /// </summary>
        alle10Minuten,
        stündlich,
        alle2Stunden,
        täglich,
        alle2Tage,
        wöchentlich
    }
}
