using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace InstallVerification
{
    static class Program
    {
        /// <summary>
        /// InstallVerification.exe &lt;test-case JSON&gt; &lt;install path&gt; [-dbuser NAME]
        /// [-dbpassword PASSWORD] [-patch]. The options are taken out before MainForm logs its
        /// arguments, so the password is never logged. The exit code is MainForm.ExitCode.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string dbUserName = null;
            string dbPassword = null;
            bool patchServerUpgrade = false;
            List<string> rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-dbuser" && i + 1 < args.Length)
                    dbUserName = args[++i];
                else if (args[i] == "-dbpassword" && i + 1 < args.Length)
                    dbPassword = args[++i];
                else if (args[i] == "-patch")
                    patchServerUpgrade = true;
                else
                    rest.Add(args[i]);
            }

            MainForm form = new MainForm(rest.ToArray());
            form.DbUserName = dbUserName;
            form.DbPassword = dbPassword;
            form.PatchServerUpgrade = patchServerUpgrade;
            Application.Run(form);
            return form.ExitCode;
        }
    }
}
