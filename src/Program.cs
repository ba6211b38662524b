using System;
using System.Windows.Forms;

namespace pc_Configuration_Control
{
    static class Program
    {
        // The program's entry point: runs the main window until it is closed.
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
