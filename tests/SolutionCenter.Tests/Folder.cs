using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace SolutionCenter.Tests {
    /// <summary>
    /// The folder beside the program (Application.StartupPath, the test output folder) and the
    /// program's own steps that the tests go through.
    /// </summary>
    internal static class Folder {
        public static string Login => Environment.UserName;

        public static string PathOf(string relativePath) => Path.Combine(Application.StartupPath, relativePath);

        /// <summary>
        /// A plain start: no configs, logs, state or saved system configuration, and the given
        /// plain c:\Temp\SysConfig.xml.
        /// </summary>
        public static void Reset(string sysConfigXml = "<SysConfig />") {
            foreach (var dir in new[] { "Configs", "UserConfigs", "Logs", "work" }) {
                if (Directory.Exists(PathOf(dir))) {
                    Directory.Delete(PathOf(dir), true);
                }
            }
            foreach (var file in new[] { "SysConfig.dat", "UserStates.xml", "Lock.lk", "s.msg", "s.upd" }) {
                File.Delete(PathOf(file));
            }
            Write("c:/Temp/SysConfig.xml", sysConfigXml);
        }

        public static string Write(string relativePath, string text) {
            string path = PathOf(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// An executable script that writes its path and arguments to work/out.txt.
        /// </summary>
        public static string Script(string relativePath) {
            string path = Write(relativePath, "#!/bin/sh\necho \"$0\" \"$@\" > " + PathOf("work/out.txt") + "\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public static string WaitForOutput() {
            return WaitFor(() => File.Exists(PathOf("work/out.txt")) ? File.ReadAllText(PathOf("work/out.txt")).Trim() : null);
        }

        public static T WaitFor<T>(Func<T> probe) where T : class {
            for (int i = 0; i < 200; i++) {
                T result = probe();
                if (result != null) {
                    return result;
                }
                Thread.Sleep(100);
                Application.DoEvents();
            }
            return null;
        }

        public static string ConfigXml(int id, params string[] toolConfigs) {
            return "<Config><ID>" + id + "</ID><ToolConfigs>" + string.Concat(toolConfigs) + "</ToolConfigs></Config>";
        }

        public static string ToolXml(string name, string aufruf, string more = "") {
            return "<ToolConfig><Name>" + name + "</Name><Aufruf>" + aufruf + "</Aufruf>" + more + "</ToolConfig>";
        }

        /// <summary>
        /// Shows the window as Program does, which runs its Load.
        /// </summary>
        public static SolutionCenter Start() {
            var form = new SolutionCenter();
            form.Show();
            return form;
        }

        public static ToolStripItemCollection Toolbar(Form form) => form.Controls.OfType<ToolStrip>().Single().Items;

        /// <summary>
        /// Calls a private step of the window, such as a timer's handler.
        /// </summary>
        public static T Call<T>(object form, string name, params object[] args) {
            return (T)typeof(SolutionCenter).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).Invoke(form, args);
        }

        public static SysConfig SavedSysConfig() => Call<SysConfig>(null, "DeserializeXmlToSysConfig");
    }
}
