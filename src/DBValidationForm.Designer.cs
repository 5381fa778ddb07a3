namespace InstallVerification
{
    partial class DBValidationForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.warning = new System.Windows.Forms.RichTextBox();
            this.guideMessage = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(170, 409);
            this.buttonNext.Margin = new System.Windows.Forms.Padding(4);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(100, 31);
            this.buttonNext.TabIndex = 3;
            this.buttonNext.Text = "Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(320, 409);
            this.buttonCancel.Margin = new System.Windows.Forms.Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(100, 31);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // warning
            // 
            this.warning.BackColor = System.Drawing.SystemColors.Control;
            this.warning.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.warning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.3F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.warning.Location = new System.Drawing.Point(36, 33);
            this.warning.Margin = new System.Windows.Forms.Padding(7);
            this.warning.Name = "warning";
            this.warning.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.warning.ShortcutsEnabled = false;
            this.warning.Size = new System.Drawing.Size(495, 59);
            this.warning.TabIndex = 5;
            this.warning.Text = "";
            // 
            // guideMessage
            // 
            this.guideMessage.BackColor = System.Drawing.SystemColors.Control;
            this.guideMessage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.guideMessage.Location = new System.Drawing.Point(36, 98);
            this.guideMessage.Name = "guideMessage";
            this.guideMessage.Size = new System.Drawing.Size(495, 304);
            this.guideMessage.TabIndex = 6;
            this.guideMessage.Text = "";
            // 
            // DBValidationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(582, 453);
            this.Controls.Add(this.guideMessage);
            this.Controls.Add(this.warning);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DBValidationForm";
            this.Text = "DBValidationForm";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RichTextBox warning;
        private System.Windows.Forms.RichTextBox guideMessage;
    }
}
