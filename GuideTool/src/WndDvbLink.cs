/*
 * Shows the DVBLink devices that have a tuner of the same name and lets the user push their
 * channel lists to the tuners, delete their channels, view a channel list or edit background
 * scanning per tuner. RefreshData reads devices, channels, tuners and scanning settings into local
 * maps, then swaps them into the fields and rebuilds the rows. Each handler then takes the device
 * from a selected row's Tag and looks it up in those maps. InitCommandManager registers the four
 * action buttons with a CommandManager, and the public OnUpdate methods set each command's Enabled
 * from the selection count. A synchronize or clear that succeeds for some tuner raises
 * OnDvbLinkChannelsChanged.
 */
using System;
using System.Collections.Generic;
using GuideToolAddin.Proxy;
using System.Windows.Forms;

namespace GuideTool
{
  /// <summary>
  /// Handlers rely on RefreshData having run: every list row's Tag is a device that is a key in
  /// m_dvbLinkChannels and m_backgroundScanningConfigs, and whose DeviceName is a key in m_tuners.
  /// </summary>
  public class WndDvbLink : Form
  {
    #region Nested types

    /// <summary>
    /// Carries no arguments, so a subscriber learns only that some tuner's channels changed, not
    /// which one.
    /// </summary>
    public delegate void DvbLinkChannelsChangedHandler();

    /// <summary>
    /// One tuner's background scanning settings, plus the text shown for them in the list's
    /// background scanning column: "Enabled" or "Disabled".
    /// </summary>
    private class BackgroundScanningConfig
    {
      #region Properties

      public bool Enabled;
      public int ScanIntervalSeconds;
      public string ColumnText;

      #endregion
    }

    #endregion

    private DvbLinkConfigBase m_dvbLinkConfig;
    private TvSetupBase m_tvSetup;
    /// <summary>
    /// Tuner name to tuner id. A DVBLink device is matched to a tuner when its DeviceName equals
    /// the tuner name.
    /// </summary>
    private Dictionary<string, long> m_tuners;
    /// <summary>
    /// Holds an entry for every device from the last successful refresh, including devices with no
    /// matching tuner. It is null until then.
    /// </summary>
    private Dictionary<DvbLinkConfigBase.DVBLinkDevice, List<DvbLinkConfigBase.DVBLinkChannel>> m_dvbLinkChannels;
    /// <summary>
    /// Holds entries only for devices whose DeviceName matches a tuner, which is the same set that
    /// gets a list row.
    /// </summary>
    private Dictionary<DvbLinkConfigBase.DVBLinkDevice, BackgroundScanningConfig> m_backgroundScanningConfigs;

    /// <summary>
    /// Stores both services but loads no data, so the list stays empty until RefreshData runs.
    /// </summary>
    public WndDvbLink(TvSetupBase tvSetup, DvbLinkConfigBase dvbLinkConfig)
    {
      m_tvSetup = tvSetup;
      m_dvbLinkConfig = dvbLinkConfig;
      InitializeComponent();
      InitCommandManager();

      // http://stackoverflow.com/questions/485208/how-do-i-eliminate-flicker-in-a-listview-control-as-its-displaying-items-in-thei
      if (!SystemInformation.TerminalServerSession)
      {
        // DoubleBuffered is protected on Control, so it is set through reflection with the
        // NonPublic and Instance binding flags. This is skipped in a remote desktop session.
        System.Reflection.PropertyInfo doubleBufferedProperty =
          typeof (System.Windows.Forms.Control).GetProperty(
            "DoubleBuffered",
            System.Reflection.BindingFlags.NonPublic |
            System.Reflection.BindingFlags.Instance);

        doubleBufferedProperty.SetValue(LvTuners, true, null);
      }

      this.Icon = GuideTool.Properties.Resources.IconMediaCenter;
    }

    #region Widgets

    public System.Windows.Forms.ListView LvTuners;
    private System.Windows.Forms.ColumnHeader LvTunersColTunerName;
    private System.Windows.Forms.Button BtnClearChannels;
    private System.Windows.Forms.Button BtnShowChannels;
    private System.Windows.Forms.ColumnHeader LvTunersColSatelliteName;
    private System.Windows.Forms.ColumnHeader LvTunersColSourceName;
    private System.Windows.Forms.ColumnHeader LvTunersColChannelCount;
    private System.Windows.Forms.Button BtnRefresh;
    private System.Windows.Forms.Button BtnClose;
    private System.Windows.Forms.Button BtnSynchronize;
    private System.Windows.Forms.ColumnHeader LvTunersColBackgroundScanning;
    private System.Windows.Forms.Button BtnBackgroundScanning;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The order of the column array fixes each column's sub-item index. RefreshData's row arrays
    /// follow this order, and OnBtnBackgroundScanning writes through the column's Index.
    /// </summary>
    private void InitializeComponent()
    {
      this.LvTuners = new System.Windows.Forms.ListView();
      this.LvTunersColTunerName = new System.Windows.Forms.ColumnHeader();
      this.LvTunersColSatelliteName = new System.Windows.Forms.ColumnHeader();
      this.LvTunersColSourceName = new System.Windows.Forms.ColumnHeader();
      this.LvTunersColChannelCount = new System.Windows.Forms.ColumnHeader();
      this.LvTunersColBackgroundScanning = new System.Windows.Forms.ColumnHeader();
      this.BtnClearChannels = new System.Windows.Forms.Button();
      this.BtnShowChannels = new System.Windows.Forms.Button();
      this.BtnRefresh = new System.Windows.Forms.Button();
      this.BtnClose = new System.Windows.Forms.Button();
      this.BtnSynchronize = new System.Windows.Forms.Button();
      this.BtnBackgroundScanning = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // LvTuners
      // 
      this.LvTuners.Anchor =
        ((System.Windows.Forms.AnchorStyles)
          (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
              | System.Windows.Forms.AnchorStyles.Left)
             | System.Windows.Forms.AnchorStyles.Right))));
      this.LvTuners.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]
        {
          this.LvTunersColTunerName,
          this.LvTunersColSatelliteName,
          this.LvTunersColSourceName,
          this.LvTunersColChannelCount,
          this.LvTunersColBackgroundScanning
        });
      this.LvTuners.FullRowSelect = true;
      this.LvTuners.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.LvTuners.HideSelection = false;
      this.LvTuners.Location = new System.Drawing.Point(12, 12);
      this.LvTuners.Name = "LvTuners";
      this.LvTuners.Size = new System.Drawing.Size(643, 196);
      this.LvTuners.TabIndex = 4;
      this.LvTuners.UseCompatibleStateImageBehavior = false;
      this.LvTuners.View = System.Windows.Forms.View.Details;
      // 
      // LvTunersColTunerName
      // 
      this.LvTunersColTunerName.Text = "DVBLink Tuner";
      this.LvTunersColTunerName.Width = 197;
      // 
      // LvTunersColSatelliteName
      // 
      this.LvTunersColSatelliteName.Text = "DVBLink Satellite";
      this.LvTunersColSatelliteName.Width = 134;
      // 
      // LvTunersColSourceName
      // 
      this.LvTunersColSourceName.Text = "Source Name";
      this.LvTunersColSourceName.Width = 115;
      // 
      // LvTunersColChannelCount
      // 
      this.LvTunersColChannelCount.Text = "Channels";
      // 
      // LvTunersColBackgroundScanning
      // 
      this.LvTunersColBackgroundScanning.Text = "Backgound Scanning";
      this.LvTunersColBackgroundScanning.Width = 129;
      // 
      // BtnClearChannels
      // 
      this.BtnClearChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                                                                            | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnClearChannels.Location = new System.Drawing.Point(663, 138);
      this.BtnClearChannels.Name = "BtnClearChannels";
      this.BtnClearChannels.Size = new System.Drawing.Size(122, 23);
      this.BtnClearChannels.TabIndex = 5;
      this.BtnClearChannels.Text = "Clear channels";
      this.BtnClearChannels.UseVisualStyleBackColor = true;
      this.BtnClearChannels.Click += new System.EventHandler(this.OnBtnClearChannels);
      // 
      // BtnShowChannels
      // 
      this.BtnShowChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                                                                          | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnShowChannels.Location = new System.Drawing.Point(663, 80);
      this.BtnShowChannels.Name = "BtnShowChannels";
      this.BtnShowChannels.Size = new System.Drawing.Size(122, 23);
      this.BtnShowChannels.TabIndex = 6;
      this.BtnShowChannels.Text = "Show channels";
      this.BtnShowChannels.UseVisualStyleBackColor = true;
      this.BtnShowChannels.Click += new System.EventHandler(this.OnBtnShowChannels);
      // 
      // BtnRefresh
      // 
      this.BtnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                                                                      | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnRefresh.Image = global::GuideTool.Properties.Resources.Refresh;
      this.BtnRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.BtnRefresh.Location = new System.Drawing.Point(663, 12);
      this.BtnRefresh.Name = "BtnRefresh";
      this.BtnRefresh.Size = new System.Drawing.Size(122, 23);
      this.BtnRefresh.TabIndex = 6;
      this.BtnRefresh.Text = "Refresh";
      this.BtnRefresh.UseVisualStyleBackColor = true;
      this.BtnRefresh.Click += new System.EventHandler(this.OnBtnRefresh);
      // 
      // BtnClose
      // 
      this.BtnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom
                                                                   | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnClose.Location = new System.Drawing.Point(662, 185);
      this.BtnClose.Name = "BtnClose";
      this.BtnClose.Size = new System.Drawing.Size(122, 23);
      this.BtnClose.TabIndex = 5;
      this.BtnClose.Text = "Close";
      this.BtnClose.UseVisualStyleBackColor = true;
      this.BtnClose.Click += new System.EventHandler(this.OnBtnClose);
      // 
      // BtnSynchronize
      // 
      this.BtnSynchronize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                                                                          | System.Windows.Forms.AnchorStyles.Right)));
      this.BtnSynchronize.Location = new System.Drawing.Point(663, 51);
      this.BtnSynchronize.Name = "BtnSynchronize";
      this.BtnSynchronize.Size = new System.Drawing.Size(122, 23);
      this.BtnSynchronize.TabIndex = 7;
      this.BtnSynchronize.Text = "Synchronize";
      this.BtnSynchronize.UseVisualStyleBackColor = true;
      this.BtnSynchronize.Click += new System.EventHandler(this.OnBtnSynchronize);
      // 
      // BtnBackgroundScanning
      // 
      this.BtnBackgroundScanning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
                                                                                | System.Windows.Forms.AnchorStyles.
                                                                                  Right)));
      this.BtnBackgroundScanning.Location = new System.Drawing.Point(663, 109);
      this.BtnBackgroundScanning.Name = "BtnBackgroundScanning";
      this.BtnBackgroundScanning.Size = new System.Drawing.Size(122, 23);
      this.BtnBackgroundScanning.TabIndex = 5;
      this.BtnBackgroundScanning.Text = "Background Scanning";
      this.BtnBackgroundScanning.UseVisualStyleBackColor = true;
      this.BtnBackgroundScanning.Click += new System.EventHandler(this.OnBtnBackgroundScanning);
      // 
      // WndDvbLink
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(796, 220);
      this.Controls.Add(this.BtnSynchronize);
      this.Controls.Add(this.BtnRefresh);
      this.Controls.Add(this.BtnShowChannels);
      this.Controls.Add(this.BtnClose);
      this.Controls.Add(this.BtnBackgroundScanning);
      this.Controls.Add(this.BtnClearChannels);
      this.Controls.Add(this.LvTuners);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WndDvbLink";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "DVBLink Synchronization";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
      this.ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    private void OnFormClosing(object sender, FormClosingEventArgs e)
    {
      // A user's close only hides the form, so the loaded data and the event subscribers stay for
      // the next show. The Close button takes the same path. An application exit or a Windows
      // shutdown closes it.
      if (e.CloseReason != CloseReason.UserClosing)
      {
        return;
      }
      e.Cancel = true;
      Hide();
    }

    /// <summary>
    /// Sends each selected device's DVBLink channel list to the tuner with the same name, one row
    /// at a time in selection order.
    /// </summary>
    private void OnBtnSynchronize(object sender, EventArgs e)
    {
      if (LvTuners.SelectedItems.Count == 0)
      {
        return;
      }

      // The change event fires once after the loop, and only if some tuner succeeded, so
      // subscribers reload once however many rows were synchronized.
      bool atLeastOneSynchronizeSucceeded = false;

      foreach (ListViewItem lvItem in LvTuners.SelectedItems)
      {
        DvbLinkConfigBase.DVBLinkDevice device = (DvbLinkConfigBase.DVBLinkDevice) lvItem.Tag;
        // Each channel is rebuilt in the tuner-setup form: CallSign comes from Name, Frequency and
        // Number are copied, and SubNumber is always 0.
        List<TvSetupBase.DvbLinkChannel> channels = new List<TvSetupBase.DvbLinkChannel>();
        foreach (DvbLinkConfigBase.DVBLinkChannel tc in m_dvbLinkChannels[device])
        {
          TvSetupBase.DvbLinkChannel channel = new TvSetupBase.DvbLinkChannel();
          channel.CallSign = tc.Name;
          channel.Frequency = tc.Frequency;
          channel.Number = tc.Number;
          channel.SubNumber = 0;
          channels.Add(channel);
        }
        bool synchronizeSucceeded = m_tvSetup.SynchronizeDvbLinkTuner(
          m_tuners[device.DeviceName],
          device.SatelliteName,
          channels);
        if (synchronizeSucceeded)
        {
          atLeastOneSynchronizeSucceeded = true;
        }
        else
        {
          // On failure, OK goes on with the next selected row and Cancel stops the loop. Tuners
          // already synchronized keep their channels and still trigger the event.
          DialogResult d =
            MessageBox.Show(
              "Failed to synchronize channels for '" + device.DeviceName + "': " + m_tvSetup.GetLastError(),
              Text,
              MessageBoxButtons.OKCancel,
              MessageBoxIcon.Error);
          if (d == DialogResult.Cancel)
          {
            break;
          }
        }
      }

      if (atLeastOneSynchronizeSucceeded)
      {
        FireDvbLinkChannelsChanged();
      }
    }

    /// <summary>
    /// Uses only the first selected row. OnUpdateBtnShowChannels enables the button only when
    /// exactly one row is selected.
    /// </summary>
    private void OnBtnShowChannels(object sender, EventArgs e)
    {
      DvbLinkConfigBase.DVBLinkDevice device = (DvbLinkConfigBase.DVBLinkDevice) LvTuners.SelectedItems[0].Tag;
      var channels = m_dvbLinkChannels[device];
      WndDvbLinkChannels wnd = new WndDvbLinkChannels(channels);
      wnd.Text = "Channel list for '" + device.SourceName + "' on '" + device.DeviceName + "'";
      wnd.ShowDialog();
    }

    /// <summary>
    /// Deletes the channels of every selected device on its tuner, after one confirmation for all
    /// of them.
    /// </summary>
    private void OnBtnClearChannels(object sender, EventArgs e)
    {
      if (LvTuners.SelectedItems.Count == 0)
      {
        return;
      }

      // Only Yes continues. No, Cancel and closing the box all return without changes.
      DialogResult r = MessageBox.Show(
        "Clearing channels will result in deleting all channels for the selected tuners."
        + "\n\n"
        + "Do you want to continue?",
        Text,
        MessageBoxButtons.YesNoCancel,
        MessageBoxIcon.Question);
      if (r != DialogResult.Yes)
      {
        return;
      }

      bool atLeastOneClearSucceeded = false;

      foreach (ListViewItem lvItem in LvTuners.SelectedItems)
      {
        DvbLinkConfigBase.DVBLinkDevice device = (DvbLinkConfigBase.DVBLinkDevice) lvItem.Tag;

        // The arguments here are satellite name then tuner id, the reverse order of
        // SynchronizeDvbLinkTuner's first two arguments.
        bool clearSucceeded = m_tvSetup.DeleteSatellite(
          device.SatelliteName,
          m_tuners[device.DeviceName],
          true);
        if (clearSucceeded)
        {
          atLeastOneClearSucceeded = true;
        }
        else
        {
          // The failure choice works as in OnBtnSynchronize: OK goes on with the next row and
          // Cancel stops.
          DialogResult d =
            MessageBox.Show(
              "Failed to clear channels for '" + device.DeviceName + "': " + m_tvSetup.GetLastError(),
              Text,
              MessageBoxButtons.OKCancel,
              MessageBoxIcon.Error);
          if (d == DialogResult.Cancel)
          {
            break;
          }
        }
      }

      if (atLeastOneClearSucceeded)
      {
        FireDvbLinkChannelsChanged();
      }
    }

    /// <summary>
    /// Rebuilding the rows drops the current selection, so the selection-dependent buttons follow
    /// the empty selection.
    /// </summary>
    private void OnBtnRefresh(object sender, EventArgs e)
    {
      RefreshData();
    }

    private void OnBtnClose(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Edits one tuner's background scanning in a modal dialog, prefilled from the cached config,
    /// and applies the result to the tuner setup.
    /// </summary>
    private void OnBtnBackgroundScanning(object sender, EventArgs e)
    {
      DvbLinkConfigBase.DVBLinkDevice device = (DvbLinkConfigBase.DVBLinkDevice) LvTuners.SelectedItems[0].Tag;
      var config = m_backgroundScanningConfigs[device];
      WndBackgroundScanning w = new WndBackgroundScanning();
      w.CbEnabled.Checked = config.Enabled;
      w.EbScanIntervalSeconds.Text = config.ScanIntervalSeconds.ToString();
      // Any result other than Cancel is taken as acceptance.
      DialogResult r = w.ShowDialog();
      if (r == DialogResult.Cancel)
      {
        return;
      }

      BackgroundScanningConfig newConfig = new BackgroundScanningConfig();
      newConfig.Enabled = w.CbEnabled.Checked;
      // The interval is read back from the dialog's text with int.Parse; for example "600" becomes
      // 600.
      newConfig.ScanIntervalSeconds = int.Parse(w.EbScanIntervalSeconds.Text);
      if (!newConfig.Enabled)
      {
        newConfig.ColumnText = "Disabled";
      }
      else
      {
        newConfig.ColumnText = "Enabled";
      }

      // The cache and the row change only after the tuner setup accepts the values. A failure
      // leaves both showing the old settings.
      bool success = m_tvSetup.SetBackgroundScanningConfig(
        m_tuners[device.DeviceName],
        newConfig.Enabled,
        newConfig.ScanIntervalSeconds);
      if (!success)
      {
        MessageBox.Show(
          "Failed to set background scanning config for '" + device.DeviceName + "': " + m_tvSetup.GetLastError(),
          Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      m_backgroundScanningConfigs[device] = newConfig;
      // Updates the single cell in place instead of reloading. With the current column order, the
      // column's Index is 4.
      LvTuners.SelectedItems[0].SubItems[LvTunersColBackgroundScanning.Index].Text = newConfig.ColumnText;
    }

    /// <summary>
    /// Reads in a fixed order: devices, the channels of each device, the tuner list, then the
    /// scanning config of each matched tuner.
    /// </summary>
    public void RefreshData()
    {
      // A failed Initialize returns without a message box, unlike the later failures.
      bool success = m_dvbLinkConfig.Initialize();
      if (!success)
      {
        return;
      }

      List<DvbLinkConfigBase.DVBLinkDevice> devices;
      success = m_dvbLinkConfig.GetDVBLinkDevices(out devices, true);
      if (!success)
      {
        MessageBox.Show(
          "Failed to get the DVBLink device list: " + m_dvbLinkConfig.GetLastError(),
          Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      // Any failure below returns before the maps and the list are replaced, so the list keeps its
      // previous rows and the maps their keys.
      var dvbLinkChannels = new Dictionary<DvbLinkConfigBase.DVBLinkDevice, List<DvbLinkConfigBase.DVBLinkChannel>>();
      foreach (DvbLinkConfigBase.DVBLinkDevice device in devices)
      {
        List<DvbLinkConfigBase.DVBLinkChannel> channels;
        success = m_dvbLinkConfig.GetDVBLinkChannels(device, out channels);
        if (!success)
        {
          MessageBox.Show(
            "Failed to get the DVBLink channel list for device '" + device.DeviceName + "': "
            + m_dvbLinkConfig.GetLastError(),
            Text,
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
          return;
        }

        // Channels are read for every device, matched or not, so a failure on a device that will
        // get no row still aborts the refresh.
        dvbLinkChannels[device] = channels;
      }

      List<TvSetupBase.Tuner> tuners;
      success = m_tvSetup.GetTuners(out tuners);
      if (!success)
      {
        MessageBox.Show(
          "Failed to get the tuner list: " + m_tvSetup.GetLastError(),
          Text,
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      // Assigning through the indexer means two tuners with the same name keep the later id
      // instead of throwing.
      var tunerIds = new Dictionary<string, long>();
      foreach (TvSetupBase.Tuner t in tuners)
      {
        tunerIds[t.Name] = t.Id;
      }

      var backgroundScanningConfigs = new Dictionary<DvbLinkConfigBase.DVBLinkDevice, BackgroundScanningConfig>();
      foreach (DvbLinkConfigBase.DVBLinkDevice device in devices)
      {
        // A device with no tuner of the same name gets no scanning config here and no row below.
        if (tunerIds.ContainsKey(device.DeviceName))
        {
          var backgroundScanningConfig = new BackgroundScanningConfig();
          success = m_tvSetup.GetBackgroundScanningConfig(
            tunerIds[device.DeviceName],
            out backgroundScanningConfig.Enabled,
            out backgroundScanningConfig.ScanIntervalSeconds);
          if (!success)
          {
            MessageBox.Show(
              "Failed to get the background scanning config for '" + device.DeviceName + ": "
              + m_tvSetup.GetLastError(),
              Text,
              MessageBoxButtons.OK,
              MessageBoxIcon.Error);
            return;
          }

          if (!backgroundScanningConfig.Enabled)
          {
            backgroundScanningConfig.ColumnText = "Disabled";
          }
          else
          {
            backgroundScanningConfig.ColumnText = "Enabled";
          }

          backgroundScanningConfigs[device] = backgroundScanningConfig;
        }
      }

      // All three fields are replaced together only after every read has succeeded. Each row built
      // next therefore finds its device in all three maps.
      m_dvbLinkChannels = dvbLinkChannels;
      m_tuners = tunerIds;
      m_backgroundScanningConfigs = backgroundScanningConfigs;
      // Clearing the items drops the selection. The new rows follow the order of the device list.
      LvTuners.Items.Clear();
      foreach (DvbLinkConfigBase.DVBLinkDevice device in devices)
      {
        if (m_tuners.ContainsKey(device.DeviceName))
        {
          ListViewItem lvItem = new ListViewItem(new string[]
            {
              device.DeviceName,
              device.SatelliteName,
              device.SourceName,
              m_dvbLinkChannels[device].Count.ToString(),
              m_backgroundScanningConfigs[device].ColumnText
            });
          // Handlers cast Tag back and use it as the key into the device-keyed maps. It is the
          // same instance that was used as the key above.
          lvItem.Tag = device;
          LvTuners.Items.Add(lvItem);
        }
      }
    }

    #region Events

    /// <summary>
    /// Raised only by synchronize and clear, and only after at least one tuner succeeded.
    /// </summary>
    public event DvbLinkChannelsChangedHandler OnDvbLinkChannelsChanged;

    private void FireDvbLinkChannelsChanged()
    {
      // Copying the delegate first means a handler removed between the null check and the call
      // cannot leave a null to invoke.
      var tmp = OnDvbLinkChannelsChanged;
      if (tmp != null)
      {
        // Target is the object of the last method in the invocation list. If it is a Control, the
        // whole delegate is queued on that control's thread with BeginInvoke and this returns at
        // once; otherwise every subscriber runs synchronously here.
        if (tmp.Target is Control)
        {
          var control = tmp.Target as Control;
          control.BeginInvoke(tmp);
        }
        else
        {
          tmp();
        }
      }
    }

    #endregion

    #region Commands

    private CommandManager m_commandManager;

    /// <summary>
    /// Must run after InitializeComponent, because it passes the button fields it creates.
    /// </summary>
    private void InitCommandManager()
    {
      m_commandManager = new CommandManager();
      // The public OnUpdate methods below are named "OnUpdate" plus each command's name, and each
      // sets its command's Enabled.
      m_commandManager.AddCommand("BtnSynchronize", this, BtnSynchronize, CommandManager.CallbackType.OnUpdate);
      m_commandManager.AddCommand("BtnShowChannels", this, BtnShowChannels, CommandManager.CallbackType.OnUpdate);
      m_commandManager.AddCommand("BtnClearChannels", this, BtnClearChannels, CommandManager.CallbackType.OnUpdate);
      m_commandManager.AddCommand(
        "BtnBackgroundScanning",
        this,
        BtnBackgroundScanning,
        CommandManager.CallbackType.OnUpdate);
    }

    /// <summary>
    /// Synchronize and clear loop over all selected rows, so they need at least one.
    /// </summary>
    public void OnUpdateBtnSynchronize(Command cmd)
    {
      cmd.Enabled = (LvTuners.SelectedItems.Count > 0);
    }

    /// <summary>
    /// Show channels and background scanning read only SelectedItems[0], so they are enabled for
    /// exactly one selected row.
    /// </summary>
    public void OnUpdateBtnShowChannels(Command cmd)
    {
      cmd.Enabled = (LvTuners.SelectedItems.Count == 1);
    }

    public void OnUpdateBtnClearChannels(Command cmd)
    {
      cmd.Enabled = (LvTuners.SelectedItems.Count > 0);
    }

    public void OnUpdateBtnBackgroundScanning(Command cmd)
    {
      cmd.Enabled = (LvTuners.SelectedItems.Count == 1);
    }

    #endregion
  }
}
