/*
 * Displays a caller-supplied message under a fixed warning banner; Next closes the dialog with
 * DialogResult OK for the caller, while Cancel ends the whole process.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace InstallVerification
{
    public partial class DBValidationForm : Form
    {
        public DBValidationForm(string message, string caption)
        {
            InitializeComponent();

            this.Text = caption;
            // The layout below is computed from this size, so it must be set first: both text
            // boxes are 600 - 60 = 540 wide, and the message box is 480 - 160 = 320 high.
            this.Size = new Size(600, 480);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Icon = SystemIcons.Warning;
            this.AutoSize = false;
            this.warning.Text = " DEVICE FIRMWARE UPDATE MIGHT BE REQUIRED TO USE THIS SERVER VERSION.\n PLEASE READ THE BELOW INSTRUCTIONS CAREFULLY\n\n";
            this.warning.Location = new Point(25, 25);
            this.warning.Width = this.Size.Width - 60;
            this.warning.Height = 40;
            this.warning.WordWrap = true;
            this.guideMessage.Location = new Point(25, 70);
            this.guideMessage.Text = message;
            this.guideMessage.Width = this.Size.Width - 60;
            this.guideMessage.Height = this.Size.Height - 160;
            this.buttonNext.Location = new Point(340, 400);
            this.buttonCancel.Location = new Point(450, 400);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Ends the process at once with exit code 9, the same code MainForm records for a
            // confirmed cancel, so the dialog never returns to its caller.
            Environment.Exit(9);
        }
    }
}
