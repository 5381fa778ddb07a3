/*
 * Runs the install checks on a background worker while streaming log text into the window, then
 * switches to a result view showing either pass details with hardware and info lines, or a colored
 * list of failures. The Shown event starts the worker; DoWork sets ExitCode and copies the fail
 * and info lists, and RunWorkerCompleted enables Next. The Next button's caption doubles as its
 * state, and FormClosing uses bCancel and bContinue to decide whether closing needs confirmation
 * and exit code 9.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Management;

namespace InstallVerification
{
    public partial class MainForm : Form, ILog
    {
        /// <summary>
        /// 프로그램의 종료 코드
        /// </summary>
        public int ExitCode
        {
            set;
            get;
        }  

        /// <summary>
        /// These credentials and PatchServerUpgrade are read by worker_DoWork, so they must be set
        /// before the form is shown.
        /// </summary>
        public string DbUserName
        {
            set;
            get;
        }

        public string DbPassword
        {
            set;
            get;
        }

        /// <summary>
        /// 패치를 통한 서버 업그레이드인지 여부 
        /// </summary>
        public bool PatchServerUpgrade
        {
            get;
            set;
        }

        private BackgroundWorker worker;

        private string[] args;
        /// <summary>
        /// Both lists start empty, so the result view can loop over them even when the checks never
        /// ran.
        /// </summary>
        private string[] failList = new string[0];
        private string[] infoList = new string[0];
        /// <summary>
        /// bCancel is set by the Cancel button, and bContinue by Next once its caption reads Close
        /// or Continue; FormClosing asks for confirmation unless the close came from Next.
        /// </summary>
        private bool bCancel;
        private bool bContinue;

        public MainForm(string[] args)
        {
            InitializeComponent();

            this.args = args;
            
            // 쓰기를 테스트하기 위한 쓰레드
            this.worker = new BackgroundWorker(); 
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            this.worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            
            // Next stays disabled and the result view stays hidden until the worker finishes.
            this.buttonNext.Enabled = false;
            this.labelStatus.Visible = false;
            this.textBoxResult.Visible = false;
        }

        /// <summary>
        /// DoWork 루틴
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on the worker thread; the form is handed to Utils as the log target, and
            // its WriteLine methods move the text onto the UI thread.
            Utils.SetLog(this);

            Utils.WriteLine("Install Verification Start");
            Utils.WriteLine("args count = " + this.args.Length);

            for (int i = 0; i < this.args.Length; i++)
            {
                Utils.WriteLine(this.args[i]);
            }
                        
            string jsonData = "";
            string path = "";

            // Expects the JSON test definition file followed by a second path; a third argument is
            // accepted but ignored.
            if (this.args.Length == 2)
            {
                jsonData = this.args[0];
                path = this.args[1];
            }
            else if (this.args.Length == 3) // 더 이상 사용 안함
            {
                jsonData = this.args[0];
                path = this.args[1];
            }
            else
            {
                // Exit code 3 marks a wrong argument count; v stays null, so both lists stay empty
                // and the fail view later lists no entries.
                ExitCode = 3;
                return;
            }
            
            
            Vertification v = null;

            try
            {
                // The first argument names a file that is read here, so a missing file throws and
                // ends in the catch with exit code 2.
                v = new Vertification(File.ReadAllText(jsonData), path, this.DbUserName, this.DbPassword, this.PatchServerUpgrade);
                v.Run();

                Utils.WriteLine("=================================================================");
                Utils.WriteLine(" Total Result");
                Utils.WriteLine("=================================================================");
                Utils.WriteLine("[{0}]", v.TotalResult ? "PASS" : "FAIL");
                Utils.WriteLine();

                // TotalResult true gives exit code 0 and false gives 1; buttonNext_Click uses 0 to
                // choose the pass view.
                if (v.TotalResult)
                    ExitCode = 0;
                else
                    ExitCode = 1;
                
            }
            catch (Exception ex)
            {
                Utils.WriteLine(ex.Message);
                Utils.WriteLine();

                Utils.WriteLine("=================================================================");
                Utils.WriteLine(" Total Result");
                Utils.WriteLine("=================================================================");
                Utils.WriteLine("[FAIL]");
                Utils.WriteLine();

                // Code 2 marks an exception from loading or running the checks, as opposed to a
                // check that failed.
                ExitCode = 2;
            }

            // 오류 리스트 받아옴
            if (v != null)
            {
                // Copied even after an exception, provided the Vertification object was built, so
                // partial results can still be shown; the fields are written here on the worker
                // thread and read by the UI only after completion.
                this.failList = v.FailList;
                this.infoList = v.InfoList;
            }
        }
        
        /// <summary>
        /// 쓰기 쓰레드 종료 시
        /// </summary>
        void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only exceptions that escape DoWork arrive here; those thrown inside its try block
            // are already caught there.
            if (e.Error != null)
            {
                Utils.WriteLine(e.Error.Message);
            }

            buttonNext.Enabled = true;
            // Cancel is disabled so the only way on is Next; closing the window still goes through
            // FormClosing's confirmation.
            buttonCancel.Enabled = false;
            MessageBox.Show("Test Complete.\r\n" +
                "Please press Next button.", "MagicInfo Setup", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void WriteLine()
        {
            // Log calls come from the worker thread, so text is appended through BeginInvoke on
            // the UI thread without waiting for it; calls already on the UI thread append
            // directly.
            if (this.textBoxLog.InvokeRequired)
            {
                this.textBoxLog.BeginInvoke((Action)(() => 
                {
                    this.textBoxLog.AppendText(Environment.NewLine);
                }));
            }
            else
            {
                this.textBoxLog.AppendText(Environment.NewLine);
            }
        }

        public void WriteLine(string str)
        {
            if (this.textBoxLog.InvokeRequired)
            {
                this.textBoxLog.BeginInvoke((Action)(() =>
                {
                    this.textBoxLog.AppendText(str + Environment.NewLine);
                }));
            }
            else
            {
                this.textBoxLog.AppendText(str + Environment.NewLine);
            }
        }

        /// <summary>
        /// Uses String.Format placeholders, e.g. ("[{0}]", "PASS") appends "[PASS]"; off the UI
        /// thread the formatting happens inside the queued action.
        /// </summary>
        public void WriteLine(string text, params Object[] args)
        {
            if (this.textBoxLog.InvokeRequired)
            {
                this.textBoxLog.BeginInvoke((Action)(() =>
                {
                    this.textBoxLog.AppendText(String.Format(text, args) + Environment.NewLine);
                }));
            }
            else
            {
                this.textBoxLog.AppendText(String.Format(text, args) + Environment.NewLine);
            }
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // The worker starts only once the window is displayed, so its log lines have a visible
            // text box to go to.
            this.worker.RunWorkerAsync();
        }

        // 종료 처리
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close not started by Next in its Close or Continue state, including the
            // title-bar button, asks for confirmation; Yes records exit code 9 and lets the form
            // close.
            if (bCancel || !bContinue)
            {
                if (MessageBox.Show(this, "Would you like to cancel?", 
                    "MagicInfo Setup", 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.ExitCode = 9;
                }
                else
                {
                    // No clears bCancel so a later close from Next is not treated as a cancel, and
                    // e.Cancel keeps the form open.
                    bCancel = false;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// H/W 사양 정보를 화면에 출력 
        /// </summary>
        private void PrintHWInformation()
        {
            try
            {
                string cpuName = "";
                string ram = "";
                // Both WMI queries finish before anything is written; any exception in this block
                // is swallowed, leaving the section partly written or empty.
                using (ManagementObjectSearcher processorSearcher = new ManagementObjectSearcher("select * from Win32_Processor"))
                using (ManagementObjectSearcher memorySearcher = new ManagementObjectSearcher("select * from Win32_PhysicalMemory"))
                {
                    foreach (ManagementObject obj in processorSearcher.Get())
                    {
                        // With several processors, the name of the last one returned is kept.
                        cpuName = obj["Name"].ToString();
                    }

                    ulong nSize = 0;
                    foreach (ManagementObject obj in memorySearcher.Get())
                        nSize += Convert.ToUInt64(obj.Properties["Capacity"].Value);

                    // Capacity is in bytes, summed over all modules and divided by 1024 twice: two
                    // 8589934592-byte modules give 17179869184 bytes, shown as 16384 MB.
                    ram = (nSize / 1024 / 1024).ToString();
                }

                int start = textBoxResult.Text.Length;
                textBoxResult.AppendText("[H/W Information]\r\n");

                // Only the header text, starting at the old end of the box, is turned blue and
                // bold.
                int count = "[H/W Information]".Length;

                textBoxResult.Select(start, count);
                textBoxResult.SelectionColor = System.Drawing.Color.Blue;

                System.Drawing.Font currentFont = textBoxResult.SelectionFont;
                System.Drawing.FontStyle newFontStyle = System.Drawing.FontStyle.Bold;

                textBoxResult.SelectionFont = new System.Drawing.Font(
                   currentFont.FontFamily,
                   currentFont.Size,
                   newFontStyle);

                textBoxResult.AppendText("CPU : " + cpuName + "\r\n");
                textBoxResult.AppendText("RAM : " + ram + "MB\r\n");
                foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                {
                    // Drives that are not ready are skipped; free space is shown in GB to two
                    // decimals, e.g. 53687091200 bytes shows as 50.00GB.
                    if (driveInfo.IsReady == true)
                    {
                        textBoxResult.AppendText(String.Format("HDD ({0}) : {1:f2}GB available.\r\n", driveInfo.Name, driveInfo.AvailableFreeSpace / 1024.0 / 1024.0 / 1024.0));
                    }
                }
            }
            catch
            {
            }

            // Kept outside the try so the blank separator line is written even when the hardware
            // lookup fails.
            textBoxResult.AppendText("\r\n");
        }

        /// <summary>
        /// 결과 출력 후 결과 별로 표시된 것을 보여줌
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // The caption holds the state: after the first click it reads Continue or Close, and a
            // second click marks the close as intended and closes the form.
            if (buttonNext.Text.Equals("Close") || buttonNext.Text.Equals("Continue"))
            {
                bContinue = true;
                Close();
            }
            else
            {
                textBoxLog.Visible = false;
                textBoxResult.Visible = true;
                labelStatus.Visible = true;

                // ExitCode is 0 only after a run whose TotalResult was true; codes 1, 2 and 3 all
                // lead to the fail view.
                if (ExitCode == 0)
                {
                    buttonNext.Text = "Continue";
                    // Cancel is re-enabled so the user can still back out here, which goes through
                    // the confirmation and exit code 9.
                    buttonCancel.Enabled = true;

                    labelStatus.ForeColor = System.Drawing.Color.Blue;
                    labelStatus.Text = "Status Checking Process Pass.\r\nWill continue to update MagicInfo Server. ";

                    textBoxResult.AppendText("No issue found.\r\n\r\n");

                    PrintHWInformation();

                    int start = textBoxResult.Text.Length;
                    textBoxResult.AppendText("[MagicInfo Information]\r\n");

                    int count = 24;

                    textBoxResult.Select(start, count);
                    textBoxResult.SelectionColor = System.Drawing.Color.Blue;

                    System.Drawing.Font currentFont = textBoxResult.SelectionFont;
                    System.Drawing.FontStyle newFontStyle = System.Drawing.FontStyle.Bold;

                    textBoxResult.SelectionFont = new System.Drawing.Font(
                       currentFont.FontFamily,
                       currentFont.Size,
                       newFontStyle);

                    // Info lines from the checks are shown one per line, without extra formatting.
                    foreach (string info in this.infoList)
                    {                        
                        textBoxResult.AppendText(info + "\r\n");
                    }
                }
                else
                {
                    buttonNext.Text = "Close";

                    labelStatus.ForeColor = System.Drawing.Color.Red;
                    labelStatus.Text = "Status Checking Process shows fail item(s).\r\nThese are mendatory issues which can cause update failure.\r\nPlease take action as guide then restart the update. ";

                    PrintHWInformation();

                    // Each entry is appended and then parts of it are recolored by finding
                    // markers; len is the box length before the append, so positions found inside
                    // fail are shifted by it.
                    foreach (string fail in failList)
                    {
                        Console.WriteLine(fail);
                        int len = textBoxResult.Text.Length;

                        textBoxResult.AppendText(fail);

                        if (fail.Contains("[FAIL]"))
                        {
                            // Example: appending "[FAIL] A : B", a line break and the to-do text
                            // when the box length is 100 gives start 100 and count 12, so the
                            // first line turns red and bold; an entry with no line break is
                            // colored to its end.
                            int start = fail.IndexOf("[FAIL]") + len;
                            // comment 이전에 끊기
                            int count = fail.IndexOf("\r\n");
                            if (count < 0)
                                count = fail.Length;

                            textBoxResult.Select(start, count);
                            textBoxResult.SelectionColor = System.Drawing.Color.Red;

                            System.Drawing.Font currentFont = textBoxResult.SelectionFont;
                            System.Drawing.FontStyle newFontStyle = System.Drawing.FontStyle.Bold;

                            textBoxResult.SelectionFont = new System.Drawing.Font(
                               currentFont.FontFamily,
                               currentFont.Size,
                               newFontStyle);
                        }

                        if (fail.Contains("<To Do>"))
                        {
                            // Searching from len finds this entry's marker rather than one from an
                            // earlier entry.
                            int start = textBoxResult.Text.IndexOf("<To Do>", len);
                            int count = "<To Do>".Length;

                            textBoxResult.Select(start, count);
                            textBoxResult.SelectionColor = System.Drawing.Color.Blue;

                            System.Drawing.Font currentFont = textBoxResult.SelectionFont;
                            System.Drawing.FontStyle newFontStyle = System.Drawing.FontStyle.Bold;

                            textBoxResult.SelectionFont = new System.Drawing.Font(
                               currentFont.FontFamily,
                               currentFont.Size,
                               newFontStyle);
                        }

                        // A blank line separates consecutive entries.
                        textBoxResult.AppendText("\r\n\r\n");
                    }
                }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.bCancel = true;
            Close();
        }
    }
}
