using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Teltarex.Acme.OptionsPage
{
    partial class FileCompareOptionsControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.MaintainabilityRules", "SA1115:ParameterMustFollowComma", Justification = "This is designer generated code.")]
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxCommandLineArgs = new AtZipEditor.EditorTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.textBoxApplicationPath = new AtZipEditor.EditorTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.fileCompareCommandLineInfo = new Acme.Wizard.Pages.View.FileCompareCommandLineInfo();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxCommandLineArgs);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.buttonBrowseFile);
            this.groupBox1.Controls.Add(this.textBoxApplicationPath);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(396, 114);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configure application path for Comparing Files";
            // 
            // textBoxCommandLineArgs
            // 
            this.textBoxCommandLineArgs.FilterMouseClickMessages = false;
            this.textBoxCommandLineArgs.Location = new System.Drawing.Point(9, 84);
            this.textBoxCommandLineArgs.Name = "textBoxCommandLineArgs";
            this.textBoxCommandLineArgs.Size = new System.Drawing.Size(340, 24);
            this.textBoxCommandLineArgs.TabIndex = 4;
            this.textBoxCommandLineArgs.Text = "%original %mine";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(271, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Command line arguments to be used for file comparision:";
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Location = new System.Drawing.Point(358, 33);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(27, 27);
            this.buttonBrowseFile.TabIndex = 2;
            this.buttonBrowseFile.Text = "...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // textBoxApplicationPath
            // 
            this.textBoxApplicationPath.FilterMouseClickMessages = false;
            this.textBoxApplicationPath.Location = new System.Drawing.Point(9, 33);
            this.textBoxApplicationPath.Name = "textBoxApplicationPath";
            this.textBoxApplicationPath.Size = new System.Drawing.Size(340, 24);
            this.textBoxApplicationPath.TabIndex = 1;
            this.textBoxApplicationPath.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(230, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Path of the application used for comparing files:";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(3, 123);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(394, 154);
            this.elementHost1.TabIndex = 1;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.fileCompareCommandLineInfo;
            // 
            // FileCompareOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.groupBox1);
            this.Name = "FileCompareOptionsControl";
            this.Size = new System.Drawing.Size(400, 280);
            this.Load += new System.EventHandler(this.FileCompareOptionsControl_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private AtZipEditor.EditorTextBox textBoxApplicationPath;
        private System.Windows.Forms.Label label1;
        private AtZipEditor.EditorTextBox textBoxCommandLineArgs;
        private System.Windows.Forms.Label label2;
        private Button buttonBrowseFile;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Acme.Wizard.Pages.View.FileCompareCommandLineInfo fileCompareCommandLineInfo;
    }
}
