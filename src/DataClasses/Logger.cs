/*
 * Appends one line per event to a text log that is kept per day and per user under a Logs folder
 * next to the executable. Log and LogError also pass the event to SetOnState. SetOnState records
 * logon and logoff in the shared user-state file. Log updates that state before writing its line,
 * while LogError writes first. Both swallow every exception, so a logging failure never reaches
 * the caller.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object which manages logging functions
    /// </summary>
    public static class Logger
    {
        #region static methods
        /// <summary>
        /// Static method to create a new log entry
        /// </summary>
        /// <param name="category"></param>
        /// <param name="lines"></param>
        /// <param name="Aufrufer"></param>
        /// <param name="user"></param>
        public static void Log(string category, string lines, string Aufrufer, AccessConfiguration.AccessValue user)
        {
            try
            {
                // The folder is created on first use, so callers need no setup step.
                if (!Directory.Exists(Application.StartupPath + "\\Logs"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Logs");
                }
                // A logon or logoff is recorded in the user-state file even when writing the log
                // line later fails.
                SetOnState(category, Aufrufer, user);

                StreamWriter exportFileWriter = new StreamWriter(Application.StartupPath + "\\Logs\\[" + DateTime.Today.ToShortDateString().Replace("/", "-") + "] " + user.ADName.Replace(@"\", "-") + ".log", true);

                // The line reads: date, time, the category in parentheses, the caller tag,
                // padding, then the message text.
                lines = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "  (" + category + ")  " + Aufrufer + "          " + lines; 
                exportFileWriter.WriteLine(lines);
                exportFileWriter.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Private method to log the configuration state of the current user
        /// </summary>
        /// <param name="category"></param>
        /// <param name="Aufrufer"></param>
        /// <param name="user"></param>
        private static void SetOnState(string category, string Aufrufer, AccessConfiguration.AccessValue user)
        {
            // A fresh UserState reloads the whole file on each call, so every log event that
            // changes state rereads and rewrites it.
            try
            {
                UserState userState = new UserState();

                // The category must equal "Logon" exactly, whereas any category containing
                // "Logoff" counts as a logoff. The caller tag decides whether the tool state or
                // the configuration state is changed. Other tags change nothing.
                if (category == "Logon")
                {
                    if (Aufrufer == "[SolutionCenter]") { userState.SetUserStateTool(user.ADName, true); }
                    if (Aufrufer == "[SolutionCenterConfig]") { userState.SetUserStateConfig(user.ADName, true); }
                }
                if (category.Contains("Logoff"))
                {
                    if (Aufrufer == "[SolutionCenter]") { userState.SetUserStateTool(user.ADName, false); }
                    if (Aufrufer == "[SolutionCenterConfig]") { userState.SetUserStateConfig(user.ADName, false); }
                }
            }
            catch (Exception)
            {
            }
        }
  
        /// <summary>
        /// Static method to log an error
        /// </summary>
        /// <param name="category"></param>
        /// <param name="lines"></param>
        /// <param name="Aufrufer"></param>
        /// <param name="error"></param>
        /// <param name="user"></param>
        public static void LogError(string category, string lines, string Aufrufer, string error, AccessConfiguration.AccessValue user)
        {
            try
	        {
                if (!Directory.Exists(Application.StartupPath + "\\Logs"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Logs");
                }

                StreamWriter exportFileWriter = new StreamWriter(Application.StartupPath + "\\Logs\\[" + DateTime.Today.ToShortDateString().Replace("/", "-") + "] " + user.ADName.Replace(@"\", "-") + ".log", true);

                // The error text follows the message after a "Fehler:" marker, in the same file as
                // normal entries.
                lines = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + "  (" + category + ")  " + Aufrufer + "          " + lines + "   Fehler: " + error; 
                exportFileWriter.WriteLine(lines);
                exportFileWriter.Close();

                // This runs after the line is written, so a failed write skips the state update.
                SetOnState(category, Aufrufer, user);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
