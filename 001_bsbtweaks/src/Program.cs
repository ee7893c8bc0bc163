using System;
using System.Windows.Forms;

static class Launcher
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [MTAThread]
    static void Main()
    {
        // This call blocks until MainForm closes. Closing any other form does not end the program.
        Application.Run(new MainForm());
    }
}
