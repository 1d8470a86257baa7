namespace Teltarex.Acme.OptionsPage
{
    partial class DoxygenOptionsControl
    {
        private System.Windows.Forms.Button buttonBrowseFile;
        private Teltarex.AtZipEditor.EditorTextBox textBoxApplicationPath;
        private System.Windows.Forms.Label label1;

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

        private void InitializeComponent()
        {
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxApplicationPath = new Teltarex.AtZipEditor.EditorTextBox();
            this.SuspendLayout();
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Location = new System.Drawing.Point(354, 50);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(27, 27);
            this.buttonBrowseFile.TabIndex = 5;
            this.buttonBrowseFile.Text = "...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Path of the Doxygen application:";
            // 
            // textBoxApplicationPath
            // 
            this.textBoxApplicationPath.FilterMouseClickMessages = false;
            this.textBoxApplicationPath.Location = new System.Drawing.Point(24, 50);
            this.textBoxApplicationPath.Name = "textBoxApplicationPath";
            this.textBoxApplicationPath.Size = new System.Drawing.Size(324, 24);
            this.textBoxApplicationPath.TabIndex = 4;
            this.textBoxApplicationPath.Text = "";
            // 
            // DoxygenOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonBrowseFile);
            this.Controls.Add(this.textBoxApplicationPath);
            this.Controls.Add(this.label1);
            this.Name = "DoxygenOptionsControl";
            this.Size = new System.Drawing.Size(541, 150);
            this.Load += new System.EventHandler(this.DoxygenOptionsControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
