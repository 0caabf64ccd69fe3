using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketRennoriaInventar.Tests
{
    /// <summary>
    /// Starts the program as Program.Main does, on a thread of its own, and plays a user's steps from
    /// a timer: each step waits until the form on top is its form, then acts on it.
    /// </summary>
    public static class Ui
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string SettingsFile = Path.Combine(Folder, "PocketRennoriaInventarTechnik.xml");
        public static string Data;

        public class Step
        {
            public Func<Form, bool> Ready;
            public Action<Form> Act;
        }

        /// <summary>No local stores, a fresh copy of the sample data, and a settings file when a language is given.</summary>
        public static void Fresh(string language, int block = 100)
        {
            foreach (string name in new[] { "STAMMDATEN.db", "INVENTUR.db" })
            {
                File.Delete(Path.Combine(Folder, name));
            }
            if (Directory.Exists(SettingsFile))
            {
                Directory.Delete(SettingsFile);
            }
            File.Delete(SettingsFile);
            Data = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.Copy(Path.Combine(Folder, "RadixDaten.xml"), Data);
            if (language != null)
            {
                new XElement("Settings", new XElement("WebService", Data), new XElement("Language", language),
                    new XElement("AritkelsyncBlock", block)).Save(SettingsFile);
            }
        }

        public static string Setting(string name)
        {
            return (string)XElement.Load(SettingsFile).Element(name);
        }

        public static Step On<T>(Action<T> act, Func<T, bool> ready = null) where T : Form
        {
            return new Step { Ready = f => f is T && (ready == null || ready((T)f)), Act = f => act((T)f) };
        }

        /// <summary>A message box with that text, answered with the button of that text.</summary>
        public static Step Box(string text, string button = "OK")
        {
            return new Step
            {
                Ready = f => f.GetType().Name == "MessageBoxForm",
                Act = f =>
                {
                    Assert.Equal(text, f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    Click(f.Controls.OfType<Button>().Single(b => b.Text == button));
                }
            };
        }

        /// <summary>The steps that sign in from the menu and reach fSynchronisation.</summary>
        public static Step[] SignIn(string name, string password)
        {
            return new[]
            {
                On<fMain>(f => Click(f, "btnSynchronisation")),
                On<fLogin>(f => { Find(f, "edBenutzer").Text = name; Find(f, "edPasswort").Text = password; Click(f, "btLogin"); })
            };
        }

        public static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks later, from the message loop, so that a dialog it opens does not hold the step.</summary>
        public static void Click(Form form, string name)
        {
            Click((Button)Find(form, name));
        }

        public static void Click(Button button)
        {
            button.BeginInvoke((MethodInvoker)button.PerformClick);
        }

        /// <summary>A key as Windows Forms hands it to the focused control: WM_KEYDOWN, or WM_CHAR for Enter.</summary>
        public static void Key(Control control, Keys key)
        {
            Message message = Message.Create(control.Handle, key == Keys.Enter ? 0x102 : 0x100, (IntPtr)(key == Keys.Enter ? '\r' : (int)key), IntPtr.Zero);
            control.BeginInvoke((MethodInvoker)(() => typeof(Control).GetMethod("ProcessKeyMessage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { message })));
        }

        /// <summary>Every run goes on one thread, as the program has one: Windows Forms under Mono keeps state per thread.</summary>
        private static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();

        static Ui()
        {
            new Thread(() =>
            {
                foreach (Action run in runs.GetConsumingEnumerable())
                {
                    run();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Runs the steps that lead somewhere, such as SignIn, and then the rest.</summary>
        public static void Run(Step[] first, params Step[] rest)
        {
            Run(first.Concat(rest).ToArray());
        }

        public static void Run(params Step[] steps)
        {
            Exception error = null;
            int next = 0;
            bool busy = false, abandoned = false;
            ManualResetEventSlim ended = new ManualResetEventSlim();
            runs.Add(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    if (abandoned)
                    {
                        Application.Exit();
                        return;
                    }
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !f.IsDisposed);
                    if (busy || next >= steps.Length || top == null || !steps[next].Ready(top))
                    {
                        return;
                    }
                    busy = true;
                    try
                    {
                        steps[next++].Act(top);
                    }
                    catch (Exception exc)
                    {
                        error = exc;
                        next = steps.Length;
                        Application.Exit();
                    }
                    busy = false;
                };
                timer.Start();
                // A run that ended in fMain_Load leaves its quit message behind; a new process would not see it.
                Application.DoEvents();
                Program.Main();
                timer.Dispose();
                ended.Set();
            });
            bool bEnded = ended.Wait(TimeSpan.FromSeconds(60));
            // A run that waits in vain is ended, so that the runs after it are not held up.
            abandoned = !bEnded;
            ended.Wait(TimeSpan.FromSeconds(10));
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            Assert.True(bEnded, "the program is still running");
            Assert.True(next == steps.Length, "the program ended before step " + next);
        }
    }
}
