using System;
using System.Windows.Forms;

namespace BeldeRia.NI3.Pocket.Client {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            // Runs the message loop until MainForm closes, then the application exits.
            Application.Run(new MainForm());
        }
    }
}
