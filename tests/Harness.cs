using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;

// The runs change the current folder and the registry, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstallVerification.Tests
{
    /// <summary>
    /// The test's own log, handed to Utils in place of MainForm.
    /// </summary>
    public class LogLines : ILog
    {
        public readonly List<string> Lines = new List<string>();
        public void WriteLine() { Lines.Add(""); }
        public void WriteLine(string str) { Lines.Add(str); }
        public void WriteLine(string text, params object[] args) { Lines.Add(String.Format(text, args)); }
    }

    public static class Harness
    {
        public const string RegKey = "HKEY_LOCAL_MACHINE\\SOFTWARE\\InstallVerificationTests";
        public const string Properties = "wsrm.premiumVersion=server-9.0.1\nwsrm.url=jdbc:postgresql://localhost:5432/ivtest\n";

        /// <summary>
        /// A new current folder holding conf/config.properties (none when properties is null).
        /// </summary>
        public static string NewFolder(string properties = Properties)
        {
            string dir = Path.Combine(Path.GetTempPath(), "iv-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "conf"));
            if (properties != null)
                File.WriteAllText(Path.Combine(dir, "conf", "config.properties"), properties);
            Environment.CurrentDirectory = dir;
            return dir;
        }

        public static string Json(string category, params object[] cases)
        {
            return JsonConvert.SerializeObject(new[] { new { TestCategory = category, TestName = category, TestCases = cases } });
        }

        /// <summary>
        /// Runs the suites as MainForm's worker does, logging to log.
        /// </summary>
        public static Vertification Run(string json, LogLines log, string user = null, string password = null, bool patch = false)
        {
            Utils.SetLog(log);
            Vertification v = new Vertification(json, "9.0", user, password, patch);
            v.Run();
            return v;
        }

        /// <summary>
        /// An executable shell script in the current folder.
        /// </summary>
        public static string Script(string name, string body)
        {
            string path = Path.Combine(Environment.CurrentDirectory, name);
            File.WriteAllText(path, "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        public static T WaitFor<T>(Func<T, bool> match) where T : Form
        {
            for (int i = 0; i < 600; i++)
            {
                try
                {
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(match);
                    if (form != null)
                        return form;
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("No " + typeof(T).Name + " opened.");
        }

        public static string Text(Control form, string name)
        {
            return (string)form.Invoke((Func<string>)(() => form.Controls[name].Text));
        }

        public static void Click(Control form, string name)
        {
            form.Invoke((Action)(() => ((Button)form.Controls[name]).PerformClick()));
        }

        // Under Mono a message loop on a second thread gets no BackgroundWorker completions, so every
        // window of the tests runs on this one thread.
        private static readonly BlockingCollection<Action> ui = UiThread();

        private static BlockingCollection<Action> UiThread()
        {
            BlockingCollection<Action> actions = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                foreach (Action action in actions.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
            return actions;
        }

        public static ManualResetEvent OnUiThread(Action action)
        {
            ManualResetEvent ended = new ManualResetEvent(false);
            ui.Add(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                ended.Set();
            });
            return ended;
        }

        /// <summary>
        /// Starts the program with args as a user does, closes "Test Complete", presses Next, hands
        /// the form to check, presses Close or Continue and returns the exit code.
        /// </summary>
        public static int Start(string[] args, Action<MainForm> check)
        {
            int exitCode = -1;
            ManualResetEvent ended = OnUiThread(() => exitCode = (int)typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args }));
            MainForm form = WaitFor<MainForm>(f => true);
            Form message = WaitFor<Form>(f => !(f is MainForm));
            message.Invoke((Action)message.Close);
            // Next takes no click until the message box's modal loop has ended.
            for (int i = 0; i < 600 && !(bool)form.Invoke((Func<bool>)(() => form.Controls["textBoxResult"].Visible)); i++)
            {
                Click(form, "buttonNext");
                Thread.Sleep(100);
            }
            check(form);
            Click(form, "buttonNext");
            Assert.True(ended.WaitOne(30000));
            return exitCode;
        }
    }
}
