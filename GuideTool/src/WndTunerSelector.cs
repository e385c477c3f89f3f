/*
 * A fixed-size dialog for picking one tuner from a sorted combo box whose text cannot be edited.
 * CbTuners and LblInstructions are public so the code showing it can fill them and read the
 * choice, and OK and Cancel set the matching DialogResult.
 */
using System.Windows.Forms;

namespace GuideTool
{
  public class WndTunerSelector : Form
  {
    #region Widgets

    public System.Windows.Forms.ComboBox CbTuners;
    public System.Windows.Forms.Label LblInstructions;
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
      this.CbTuners = new System.Windows.Forms.ComboBox();
      this.LblInstructions = new System.Windows.Forms.Label();
      this.BtnCancel = new System.Windows.Forms.Button();
      this.BtnOk = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // CbTuners
      // 
      this.CbTuners.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.CbTuners.FormattingEnabled = true;
      this.CbTuners.Location = new System.Drawing.Point(16, 62);
      this.CbTuners.Name = "CbTuners";
      this.CbTuners.Size = new System.Drawing.Size(455, 21);
      this.CbTuners.Sorted = true;
      this.CbTuners.TabIndex = 0;
      // 
      // LblInstructions
      // 
      this.LblInstructions.Location = new System.Drawing.Point(13, 13);
      this.LblInstructions.Name = "LblInstructions";
      this.LblInstructions.Size = new System.Drawing.Size(458, 43);
      this.LblInstructions.TabIndex = 1;
      this.LblInstructions.Text = "Custom instructions...";
      // 
      // BtnCancel
      // 
      this.BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                                                                    | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.BtnCancel.Location = new System.Drawing.Point(396, 124);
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
      this.BtnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.BtnOk.Location = new System.Drawing.Point(315, 124);
      this.BtnOk.Name = "BtnOk";
      this.BtnOk.Size = new System.Drawing.Size(75, 23);
      this.BtnOk.TabIndex = 3;
      this.BtnOk.Text = "Ok";
      this.BtnOk.UseVisualStyleBackColor = true;
      // 
      // WndTunerSelector
      // 
      this.AcceptButton = this.BtnOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.BtnCancel;
      this.ClientSize = new System.Drawing.Size(483, 159);
      this.Controls.Add(this.BtnCancel);
      this.Controls.Add(this.BtnOk);
      this.Controls.Add(this.LblInstructions);
      this.Controls.Add(this.CbTuners);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WndTunerSelector";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Select Tuner";
      this.ResumeLayout(false);
    }

    public WndTunerSelector()
    {
      InitializeComponent();
    }
  }
}
