/*
 * Read-only dialog that fills a details list once, in its constructor, with one row per channel in
 * the order given; Close and Escape dismiss it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GuideToolAddin.Proxy;

namespace GuideTool
{
  /// <summary>
  /// Lists the given DVBLink channels with their number, name and frequency; the caller sets Text.
  /// </summary>
  public class WndDvbLinkChannels : Form
  {
    #region Widgets

    public System.Windows.Forms.ListView LvChannels;
    private System.Windows.Forms.ColumnHeader LvChannelsColNumber;
    private System.Windows.Forms.ColumnHeader LvChannelsColName;
    private System.Windows.Forms.ColumnHeader LvChannelsColFrequency;
    private System.Windows.Forms.Button BtnClose;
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
      this.LvChannels = new System.Windows.Forms.ListView();
      this.LvChannelsColNumber = new System.Windows.Forms.ColumnHeader();
      this.LvChannelsColName = new System.Windows.Forms.ColumnHeader();
      this.LvChannelsColFrequency = new System.Windows.Forms.ColumnHeader();
      this.BtnClose = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // LvChannels
      // 
      this.LvChannels.Anchor =
        ((System.Windows.Forms.AnchorStyles)
          ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
             | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.LvChannels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
        {
          this.LvChannelsColNumber,
          this.LvChannelsColName,
          this.LvChannelsColFrequency
        });
      this.LvChannels.FullRowSelect = true;
      this.LvChannels.Location = new System.Drawing.Point(12, 12);
      this.LvChannels.Name = "LvChannels";
      this.LvChannels.Size = new System.Drawing.Size(460, 300);
      this.LvChannels.TabIndex = 0;
      this.LvChannels.UseCompatibleStateImageBehavior = false;
      this.LvChannels.View = System.Windows.Forms.View.Details;
      // 
      // LvChannelsColNumber
      // 
      this.LvChannelsColNumber.Text = "Number";
      // 
      // LvChannelsColName
      // 
      this.LvChannelsColName.Text = "Name";
      this.LvChannelsColName.Width = 250;
      // 
      // LvChannelsColFrequency
      // 
      this.LvChannelsColFrequency.Text = "Frequency";
      this.LvChannelsColFrequency.Width = 120;
      // 
      // BtnClose
      // 
      this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                                                                   | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.BtnClose.Location = new System.Drawing.Point(397, 324);
      this.BtnClose.Name = "BtnClose";
      this.BtnClose.Size = new System.Drawing.Size(75, 23);
      this.BtnClose.TabIndex = 1;
      this.BtnClose.Text = "Close";
      this.BtnClose.UseVisualStyleBackColor = true;
      // 
      // WndDvbLinkChannels
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.BtnClose;
      this.ClientSize = new System.Drawing.Size(484, 359);
      this.Controls.Add(this.BtnClose);
      this.Controls.Add(this.LvChannels);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WndDvbLinkChannels";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);
    }

    public WndDvbLinkChannels(List<DvbLinkConfigBase.DVBLinkChannel> channels)
    {
      InitializeComponent();
      // An empty list leaves the view showing headers only.
      foreach (DvbLinkConfigBase.DVBLinkChannel channel in channels)
      {
        // The cells follow the column order Number, Name, Frequency, and the numbers come from
        // int.ToString, so 11954 shows as 11954 with no separators.
        LvChannels.Items.Add(new ListViewItem(new string[]
          {
            channel.Number.ToString(),
            channel.Name,
            channel.Frequency.ToString()
          }));
      }
    }
  }
}
