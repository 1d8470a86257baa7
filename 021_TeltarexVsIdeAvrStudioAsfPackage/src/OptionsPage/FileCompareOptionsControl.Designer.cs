namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelHelp = new System.Windows.Forms.Panel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.fileCompareCommandLineInfo = new FileCompareCommandLineInfo();
            this.panelFileCompareSettings = new System.Windows.Forms.Panel();
            this.groupBoxFileCompareConfig = new System.Windows.Forms.GroupBox();
            this.panelAppCOmmandLine = new System.Windows.Forms.Panel();
            this.textBoxCommandLineArgs = new System.Windows.Forms.TextBox();
            this.labelCommandLineArgs = new System.Windows.Forms.Label();
            this.panelAppPath = new System.Windows.Forms.Panel();
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.textBoxApplicationPath = new System.Windows.Forms.TextBox();
            this.labelAppPath = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.panelHelp.SuspendLayout();
            this.panelFileCompareSettings.SuspendLayout();
            this.groupBoxFileCompareConfig.SuspendLayout();
            this.panelAppCOmmandLine.SuspendLayout();
            this.panelAppPath.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.panelHelp);
            this.panelMain.Controls.Add(this.panelFileCompareSettings);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(446, 250);
            this.panelMain.TabIndex = 0;
            // 
            // panelHelp
            // 
            this.panelHelp.Controls.Add(this.elementHost1);
            this.panelHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHelp.Location = new System.Drawing.Point(0, 126);
            this.panelHelp.Name = "panelHelp";
            this.panelHelp.Size = new System.Drawing.Size(446, 124);
            this.panelHelp.TabIndex = 1;
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(446, 124);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.fileCompareCommandLineInfo;
            // 
            // panelFileCompareSettings
            // 
            this.panelFileCompareSettings.Controls.Add(this.groupBoxFileCompareConfig);
            this.panelFileCompareSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFileCompareSettings.Location = new System.Drawing.Point(0, 0);
            this.panelFileCompareSettings.Name = "panelFileCompareSettings";
            this.panelFileCompareSettings.Size = new System.Drawing.Size(446, 126);
            this.panelFileCompareSettings.TabIndex = 0;
            // 
            // groupBoxFileCompareConfig
            // 
            this.groupBoxFileCompareConfig.Controls.Add(this.panelAppCOmmandLine);
            this.groupBoxFileCompareConfig.Controls.Add(this.panelAppPath);
            this.groupBoxFileCompareConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxFileCompareConfig.Location = new System.Drawing.Point(0, 0);
            this.groupBoxFileCompareConfig.Name = "groupBoxFileCompareConfig";
            this.groupBoxFileCompareConfig.Size = new System.Drawing.Size(446, 126);
            this.groupBoxFileCompareConfig.TabIndex = 0;
            this.groupBoxFileCompareConfig.TabStop = false;
            this.groupBoxFileCompareConfig.Text = "Configure application path for Comparing Files";
            // 
            // panelAppCOmmandLine
            // 
            this.panelAppCOmmandLine.Controls.Add(this.textBoxCommandLineArgs);
            this.panelAppCOmmandLine.Controls.Add(this.labelCommandLineArgs);
            this.panelAppCOmmandLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAppCOmmandLine.Location = new System.Drawing.Point(3, 67);
            this.panelAppCOmmandLine.Name = "panelAppCOmmandLine";
            this.panelAppCOmmandLine.Size = new System.Drawing.Size(440, 56);
            this.panelAppCOmmandLine.TabIndex = 1;
            // 
            // textBoxCommandLineArgs
            // 
            this.textBoxCommandLineArgs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCommandLineArgs.Location = new System.Drawing.Point(6, 20);
            this.textBoxCommandLineArgs.Margin = new System.Windows.Forms.Padding(2, 2, 5, 2);
            this.textBoxCommandLineArgs.Name = "textBoxCommandLineArgs";
            this.textBoxCommandLineArgs.Size = new System.Drawing.Size(430, 20);
            this.textBoxCommandLineArgs.TabIndex = 3;
            this.textBoxCommandLineArgs.Text = "%original %mine";
            this.textBoxCommandLineArgs.TextChanged += new System.EventHandler(this.textBoxCommandLineArgs_TextChanged);
            // 
            // labelCommandLineArgs
            // 
            this.labelCommandLineArgs.AutoSize = true;
            this.labelCommandLineArgs.Location = new System.Drawing.Point(3, 2);
            this.labelCommandLineArgs.Margin = new System.Windows.Forms.Padding(2);
            this.labelCommandLineArgs.Name = "labelCommandLineArgs";
            this.labelCommandLineArgs.Size = new System.Drawing.Size(269, 13);
            this.labelCommandLineArgs.TabIndex = 2;
            this.labelCommandLineArgs.Text = "Command line arguments to be used for file comparison:";
            // 
            // panelAppPath
            // 
            this.panelAppPath.Controls.Add(this.buttonBrowseFile);
            this.panelAppPath.Controls.Add(this.textBoxApplicationPath);
            this.panelAppPath.Controls.Add(this.labelAppPath);
            this.panelAppPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAppPath.Location = new System.Drawing.Point(3, 16);
            this.panelAppPath.Name = "panelAppPath";
            this.panelAppPath.Size = new System.Drawing.Size(440, 51);
            this.panelAppPath.TabIndex = 0;
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseFile.Location = new System.Drawing.Point(408, 20);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(28, 23);
            this.buttonBrowseFile.TabIndex = 2;
            this.buttonBrowseFile.Text = "...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // textBoxApplicationPath
            // 
            this.textBoxApplicationPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxApplicationPath.Location = new System.Drawing.Point(4, 22);
            this.textBoxApplicationPath.Margin = new System.Windows.Forms.Padding(2);
            this.textBoxApplicationPath.Name = "textBoxApplicationPath";
            this.textBoxApplicationPath.Size = new System.Drawing.Size(400, 20);
            this.textBoxApplicationPath.TabIndex = 1;
            this.textBoxApplicationPath.TextChanged += new System.EventHandler(this.textBoxApplicationPath_TextChanged);
            // 
            // labelAppPath
            // 
            this.labelAppPath.AutoSize = true;
            this.labelAppPath.Location = new System.Drawing.Point(1, 4);
            this.labelAppPath.Margin = new System.Windows.Forms.Padding(2);
            this.labelAppPath.Name = "labelAppPath";
            this.labelAppPath.Size = new System.Drawing.Size(230, 13);
            this.labelAppPath.TabIndex = 0;
            this.labelAppPath.Text = "Path of the application used for comparing files:";
            // 
            // FileCompareOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "FileCompareOptionsControl";
            this.Size = new System.Drawing.Size(446, 250);
            this.Load += new System.EventHandler(this.FileCompareOptionsControl_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FileCompareOptionsControl_HelpRequested);
            this.panelMain.ResumeLayout(false);
            this.panelHelp.ResumeLayout(false);
            this.panelFileCompareSettings.ResumeLayout(false);
            this.groupBoxFileCompareConfig.ResumeLayout(false);
            this.panelAppCOmmandLine.ResumeLayout(false);
            this.panelAppCOmmandLine.PerformLayout();
            this.panelAppPath.ResumeLayout(false);
            this.panelAppPath.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelFileCompareSettings;
        private System.Windows.Forms.GroupBox groupBoxFileCompareConfig;
        private System.Windows.Forms.Panel panelAppCOmmandLine;
        private System.Windows.Forms.Panel panelAppPath;
        private System.Windows.Forms.TextBox textBoxApplicationPath;
        private System.Windows.Forms.Label labelAppPath;
        private System.Windows.Forms.TextBox textBoxCommandLineArgs;
        private System.Windows.Forms.Label labelCommandLineArgs;
        private System.Windows.Forms.Button buttonBrowseFile;
        private System.Windows.Forms.Panel panelHelp;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private FileCompareCommandLineInfo fileCompareCommandLineInfo;
    }
}
