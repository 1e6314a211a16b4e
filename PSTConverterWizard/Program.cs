/*
 * Runs MainWindow as the program's main form on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace PSTConverterWizard
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainWindow());
        }
    }
}
