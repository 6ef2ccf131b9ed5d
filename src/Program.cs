using System;
using System.Windows.Forms;

namespace SolutionCenter {
    static class Program {
        /// <summary>
        /// The start of the program: runs the SolutionCenter window.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SolutionCenter());
        }
    }
}
