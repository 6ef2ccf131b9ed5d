using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object which manages a file as lock for any operations dependent on this 
    /// </summary>
    public static class LockManager
    {
        #region static methods
        /// <summary>
        /// Static method to lock the access
        /// </summary>
        /// <returns></returns>
        public static bool Lock()
        {
            // Waits up to 30 × 300 ms = 9 s for the lock file to disappear while keeping the UI
            // responsive, then tries to take the lock anyway.
            for (int i = 0; i < 30; i++)
            {
                if (!File.Exists(Application.StartupPath + "\\Lock.lk"))
                {
                    break;
                }
                Thread.Sleep(300);
                Application.DoEvents();
            }

            try
            {
                // CreateNew fails while another holder keeps the file, so only one caller gets the lock.
                StreamWriter exportFileWriter = new StreamWriter(new FileStream(Application.StartupPath + "\\Lock.lk", FileMode.CreateNew));

                string sLine = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "  (Lock)  ";
                exportFileWriter.WriteLine(sLine);
                exportFileWriter.Close();
            }
            catch (IOException) when (File.Exists(Application.StartupPath + "\\Lock.lk"))
            {
                // Only an IOException while the lock file exists means another holder has the
                // lock; other I/O errors propagate to the caller.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Static lock to unlock the access
        /// </summary>
        /// <returns></returns>
        public static bool UnLock()
        {
            bool breakDelete = true;
            // Retries up to 20 × 300 ms = 6 s while the file is in use. File.Delete does not throw
            // for a missing file, so unlocking without holding the lock still returns true.
            for (int i = 0; i < 20; i++)
            {
                try
                {
                    File.Delete(Application.StartupPath + "\\Lock.lk");
                    breakDelete = false;
                }
                catch (Exception)
                {
                    Thread.Sleep(300);
                    Application.DoEvents();
                    continue;
                }
                break;
            }
            if (breakDelete) { return false; }
            return true;
        }
        #endregion


    }
}
