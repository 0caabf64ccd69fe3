using System;
using System.Windows.Forms;

namespace PocketRennoriaInventar
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            fMain form = new fMain();
            ApplicationContext context = new ApplicationContext(form);
            // Under Mono, Application.Exit called in a dialog's message loop disposes every form but
            // leaves this loop running, and its quit message goes to the menu's destroyed window: once
            // the menu is gone, the loop is ended here.
            Timer menuGone = new Timer { Interval = 200 };
            menuGone.Tick += (sender, e) =>
            {
                if (form.IsDisposed)
                {
                    context.MainForm = null;
                    Application.ExitThread();
                }
            };
            menuGone.Start();
            try
            {
                Application.Run(context);
            }
            catch (ObjectDisposedException) when (form.IsDisposed)
            {
                // Under Mono, Application.Exit in fMain_Load (configuration cancelled) disposes the
                // maximized menu before Application.Run has shown it: the program ends, as asked.
            }
            finally
            {
                menuGone.Dispose();
            }
        }
    }
}
