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
            this.LblGuideServiceDescription = new System.Windows.Forms.Label();
            this.LblInstructions = new System.Windows.Forms.Label();
            this.RbCallSign = new System.Windows.Forms.RadioButton();
            this.LblCallSignDescription = new System.Windows.Forms.Label();
            this.RbNumber = new System.Windows.Forms.RadioButton();
            this.LblNumberDescription = new System.Windows.Forms.Label();
            this.LblNote = new System.Windows.Forms.Label();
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
            // LblGuideServiceDescription
            // 
            this.LblGuideServiceDescription.Location = new System.Drawing.Point(31, 66);
            this.LblGuideServiceDescription.Name = "LblGuideServiceDescription";
            this.LblGuideServiceDescription.Size = new System.Drawing.Size(444, 32);
            this.LblGuideServiceDescription.TabIndex = 1;
            this.LblGuideServiceDescription.Text = "Restores channels\' call-sign, number and visibility.";
            // 
            // LblInstructions
            // 
            this.LblInstructions.Location = new System.Drawing.Point(12, 15);
            this.LblInstructions.Name = "LblInstructions";
            this.LblInstructions.Size = new System.Drawing.Size(444, 23);
            this.LblInstructions.TabIndex = 1;
            this.LblInstructions.Text = "Restore channels by matching their actual:";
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
            // LblCallSignDescription
            // 
            this.LblCallSignDescription.Location = new System.Drawing.Point(31, 126);
            this.LblCallSignDescription.Name = "LblCallSignDescription";
            this.LblCallSignDescription.Size = new System.Drawing.Size(444, 32);
            this.LblCallSignDescription.TabIndex = 1;
            this.LblCallSignDescription.Text = "Restores channels\' guide service, number and visibility.";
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
            // LblNumberDescription
            // 
            this.LblNumberDescription.Location = new System.Drawing.Point(31, 186);
            this.LblNumberDescription.Name = "LblNumberDescription";
            this.LblNumberDescription.Size = new System.Drawing.Size(444, 32);
            this.LblNumberDescription.TabIndex = 1;
            this.LblNumberDescription.Text = "Restores channels\' guide service, call-sign and visibility.";
            // 
            // LblNote
            // 
            this.LblNote.Location = new System.Drawing.Point(15, 229);
            this.LblNote.Name = "LblNote";
            this.LblNote.Size = new System.Drawing.Size(460, 42);
            this.LblNote.TabIndex = 2;
            this.LblNote.Text = "Note: Restore modifications will be applied on channels whose current criteria ar" +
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
            this.Controls.Add(this.LblNote);
            this.Controls.Add(this.LblInstructions);
            this.Controls.Add(this.LblNumberDescription);
            this.Controls.Add(this.LblCallSignDescription);
            this.Controls.Add(this.LblGuideServiceDescription);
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
        private System.Windows.Forms.Label LblGuideServiceDescription;
        private System.Windows.Forms.Label LblInstructions;
        public System.Windows.Forms.RadioButton RbCallSign;
        private System.Windows.Forms.Label LblCallSignDescription;
        public System.Windows.Forms.RadioButton RbNumber;
        private System.Windows.Forms.Label LblNumberDescription;
        private System.Windows.Forms.Label LblNote;
        private System.Windows.Forms.Button BtnCancel;
        private System.Windows.Forms.Button BtnOk;
    }
}
