namespace GuideTool
{
    partial class WndLoadModeSelector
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
            this.RbGuideService = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.RbCallSign = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.RbNumber = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.BtnCancel = new System.Windows.Forms.Button();
            this.BtnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // RbGuideService
            // 
            this.RbGuideService.AutoSize = true;
            this.RbGuideService.Checked = true;
            this.RbGuideService.Location = new System.Drawing.Point(15, 41);
            this.RbGuideService.Name = "RbGuideService";
            this.RbGuideService.Size = new System.Drawing.Size(92, 17);
            this.RbGuideService.TabIndex = 0;
            this.RbGuideService.TabStop = true;
            this.RbGuideService.Text = "Guide Service";
            this.RbGuideService.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(31, 66);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(444, 32);
            this.label1.TabIndex = 1;
            this.label1.Text = "Restores channels\' call-sign, number and visibility.";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(444, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "Restore channels by matching their actual:";
            // 
            // RbCallSign
            // 
            this.RbCallSign.AutoSize = true;
            this.RbCallSign.Location = new System.Drawing.Point(15, 101);
            this.RbCallSign.Name = "RbCallSign";
            this.RbCallSign.Size = new System.Drawing.Size(66, 17);
            this.RbCallSign.TabIndex = 0;
            this.RbCallSign.Text = "Call-Sign";
            this.RbCallSign.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(31, 126);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(444, 32);
            this.label3.TabIndex = 1;
            this.label3.Text = "Restores channels\' guide service, number and visibility.";
            // 
            // RbNumber
            // 
            this.RbNumber.AutoSize = true;
            this.RbNumber.Location = new System.Drawing.Point(15, 161);
            this.RbNumber.Name = "RbNumber";
            this.RbNumber.Size = new System.Drawing.Size(62, 17);
            this.RbNumber.TabIndex = 0;
            this.RbNumber.Text = "Number";
            this.RbNumber.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(31, 186);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(444, 32);
            this.label4.TabIndex = 1;
            this.label4.Text = "Restores channels\' guide service, call-sign and visibility.";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(15, 229);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(460, 42);
            this.label5.TabIndex = 2;
            this.label5.Text = "Note: Restore modifications will be applied on channels whose current criteria ar" +
    "e matching the selected criteria stored in the XML file.";
            // 
            // BtnCancel
            // 
            this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BtnCancel.Location = new System.Drawing.Point(400, 284);
            this.BtnCancel.Name = "BtnCancel";
            this.BtnCancel.Size = new System.Drawing.Size(75, 23);
            this.BtnCancel.TabIndex = 6;
            this.BtnCancel.Text = "Cancel";
            this.BtnCancel.UseVisualStyleBackColor = true;
            // 
            // BtnOk
            // 
            this.BtnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.BtnOk.Location = new System.Drawing.Point(319, 284);
            this.BtnOk.Name = "BtnOk";
            this.BtnOk.Size = new System.Drawing.Size(75, 23);
            this.BtnOk.TabIndex = 5;
            this.BtnOk.Text = "Ok";
            this.BtnOk.UseVisualStyleBackColor = true;
            // 
            // WndLoadModeSelector
            // 
            this.AcceptButton = this.BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.BtnCancel;
            this.ClientSize = new System.Drawing.Size(487, 319);
            this.Controls.Add(this.BtnCancel);
            this.Controls.Add(this.BtnOk);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RbNumber);
            this.Controls.Add(this.RbCallSign);
            this.Controls.Add(this.RbGuideService);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WndLoadModeSelector";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Tuner Restore Mode";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.RadioButton RbGuideService;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.RadioButton RbCallSign;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.RadioButton RbNumber;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.Button BtnOk;
    }
}
