/*
 * Dialog for a background scanning switch and an interval in seconds; Ok and Enter go through
 * OnBtnOk, while Cancel and Escape close the form through the Cancel button's own DialogResult.
 */
using System;
using System.Windows.Forms;

namespace GuideTool
{
  /// <summary>
  /// Callers fill and read the public check box and interval text box. Ok closes the dialog only
  /// when the interval is a whole number, which the caller parses; Cancel always closes it.
  /// </summary>
  public class WndBackgroundScanning : Form
  {
    #region Widgets

    public System.Windows.Forms.CheckBox CbEnabled;
    public System.Windows.Forms.TextBox EbScanIntervalSeconds;
    private System.Windows.Forms.Label LblScanIntervalSeconds;
    private System.Windows.Forms.Button BtnCancel;
    private System.Windows.Forms.Button BtnOk;
    private System.ComponentModel.IContainer components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    private void InitializeComponent()
    {
      this.CbEnabled = new System.Windows.Forms.CheckBox();
      this.EbScanIntervalSeconds = new System.Windows.Forms.TextBox();
      this.LblScanIntervalSeconds = new System.Windows.Forms.Label();
      this.BtnCancel = new System.Windows.Forms.Button();
      this.BtnOk = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // CbEnabled
      // 
      this.CbEnabled.AutoSize = true;
      this.CbEnabled.Location = new System.Drawing.Point(16, 16);
      this.CbEnabled.Name = "CbEnabled";
      this.CbEnabled.Size = new System.Drawing.Size(160, 17);
      this.CbEnabled.TabIndex = 0;
      this.CbEnabled.Text = "Enable background scanning";
      this.CbEnabled.UseVisualStyleBackColor = true;
      // 
      // LblScanIntervalSeconds
      // 
      this.LblScanIntervalSeconds.Location = new System.Drawing.Point(13, 48);
      this.LblScanIntervalSeconds.Name = "LblScanIntervalSeconds";
      this.LblScanIntervalSeconds.Size = new System.Drawing.Size(150, 20);
      this.LblScanIntervalSeconds.TabIndex = 1;
      this.LblScanIntervalSeconds.Text = "Scan interval (seconds):";
      // 
      // EbScanIntervalSeconds
      // 
      this.EbScanIntervalSeconds.Location = new System.Drawing.Point(169, 45);
      this.EbScanIntervalSeconds.Name = "EbScanIntervalSeconds";
      this.EbScanIntervalSeconds.Size = new System.Drawing.Size(100, 20);
      this.EbScanIntervalSeconds.TabIndex = 2;
      // 
      // BtnCancel
      // 
      this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                                                                    | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.BtnCancel.Location = new System.Drawing.Point(206, 86);
      this.BtnCancel.Name = "BtnCancel";
      this.BtnCancel.Size = new System.Drawing.Size(75, 23);
      this.BtnCancel.TabIndex = 4;
      this.BtnCancel.Text = "Cancel";
      this.BtnCancel.UseVisualStyleBackColor = true;
      // 
      // BtnOk
      // 
      this.BtnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                                                                | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnOk.Location = new System.Drawing.Point(125, 86);
      this.BtnOk.Name = "BtnOk";
      this.BtnOk.Size = new System.Drawing.Size(75, 23);
      this.BtnOk.TabIndex = 3;
      this.BtnOk.Text = "Ok";
      this.BtnOk.UseVisualStyleBackColor = true;
      this.BtnOk.Click += new System.EventHandler(this.OnBtnOk);
      // 
      // WndBackgroundScanning
      // 
      this.AcceptButton = this.BtnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.BtnCancel;
      this.ClientSize = new System.Drawing.Size(293, 121);
      this.Controls.Add(this.CbEnabled);
      this.Controls.Add(this.LblScanIntervalSeconds);
      this.Controls.Add(this.EbScanIntervalSeconds);
      this.Controls.Add(this.BtnOk);
      this.Controls.Add(this.BtnCancel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WndBackgroundScanning";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Background Scanning";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    public WndBackgroundScanning()
    {
      InitializeComponent();
    }

    private void OnBtnOk(object sender, EventArgs e)
    {
      // An interval that is not a whole number keeps the dialog open with the text selected.
      int scanIntervalSeconds;
      // Any text int.TryParse accepts closes the dialog with OK, so 0 or -5 pass, while 1.5, 30s
      // or an empty box keep it open.
      if (int.TryParse(EbScanIntervalSeconds.Text, out scanIntervalSeconds))
      {
        // On a modal form, setting DialogResult closes the form.
        DialogResult = DialogResult.OK;
      }
      else
      {
        EbScanIntervalSeconds.SelectAll();
        EbScanIntervalSeconds.Focus();
      }
    }
  }
}
