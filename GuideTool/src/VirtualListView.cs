/*
 * Extends the WinForms ListView so rows are never stored: the control keeps only a row count,
 * which it hands to the native list whenever a handle exists. Rows are filled on demand when the
 * native list sends a reflected display-info notification, which is answered through the
 * QueryItemText, QueryItemImage, QueryItemIndent and QueryItemCheckboxState events. In-place
 * editing lays a caller-supplied or built-in control over a sub-item's rectangle and keeps the
 * cell being edited in shared fields until EndEditing either clears them or a handler cancels.
 * Check boxes are toggled from the space key or a click on the state icon, and the new state is
 * reported through OnItemCheckboxStateChanged for the item and for the whole selection when the
 * item is part of it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace GuideTool
{
  public class VirtualListView : System.Windows.Forms.ListView
  {
    [Category("Data")]
    public event SubItemEventHandler SubItemClicked;
    [Category("Data")]
    public event SubItemEventHandler SubItemBeginEditing;
    [Category("Data")]
    public event SubItemEndEditingEventHandler SubItemEndEditing;
    /// <summary>
    /// Returned by GetSubItemAt and compared against message results to mean that no row was found
    /// or focused.
    /// </summary>
    public const int INDEX_NO_ITEM = -1;
    private const int LVM_FIRST = 4096;
    private const int LVM_GETCOLUMNORDERARRAY = LVM_FIRST + 59;
    private const int WM_HSCROLL = 0x0114;
    private const int WM_VSCROLL = 0x0115;
    private const int WM_SIZE = 0x0005;
    private const int WM_NOTIFY = 0x004E;
    private const int WM_KEYDOWN = 0x0100;

    // These are sent by the header, not by the listview.
    private const int HDN_FIRST = (0 - 300);
    /// <summary>
    /// Notification codes from the column header; WndProc uses them to cancel an edit once a column
    /// starts being dragged or changed, so the editor is not left over the old column position.
    /// </summary>
    private const int HDN_BEGINDRAG = (HDN_FIRST - 10);
    private const int HDN_ITEMCHANGINGA = (HDN_FIRST + 0);
    private const int HDN_ITEMCHANGINGW = (HDN_FIRST - 20);
    private const ushort VK_SPACE = 32;
    private const ushort VK_F2 = 113;
    public const int INDEX_NO_IMAGE = -1;
    private const int LVIR_BOUNDS = 0;

    private System.ComponentModel.Container components = null;
    private bool _doubleClickActivation = false;
    /// <summary>
    /// Non-null only while an edit is active; EndEditing returns at once when it is null.
    /// </summary>
    private Control _editingControl;
    /// <summary>
    /// Row and column of the cell being edited, kept so EndEditing can report the same cell that
    /// StartEditing opened.
    /// </summary>
    private int _editItem;
    private int _editSubItem;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wPar, IntPtr lPar);
    [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int len, ref int[] order);
    private int m_virtualItemsCount = 0;
    private struct NMHDR {
      public IntPtr hwndFrom;
      public IntPtr idFrom;
      public int code;
    }

    /// <summary>
    /// Copies the header's display order into unmanaged memory sized for one int per column, then
    /// into a managed array; the buffer is freed on both paths, and null is returned when the
    /// message returns 0.
    /// </summary>
    public int[] GetColumnOrder() {
      IntPtr mem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Int32)) * this.Columns.Count);
      IntPtr res = SendMessage(this.Handle, LVM_GETCOLUMNORDERARRAY, new IntPtr(this.Columns.Count), mem);
      if (res.ToInt32() == 0) // Something went wrong
      {
        Marshal.FreeHGlobal(mem);
        return null;
      }
      else // Everything is fine
      {
        int[] order = new int[this.Columns.Count];
        Marshal.Copy(mem, order, 0, this.Columns.Count);
        Marshal.FreeHGlobal(mem);
        return order;
      }
    }

    /// <summary>
    /// Edits open on mouse-up only when double-click activation is off, so exactly one of the two
    /// handlers acts for a given setting.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e) {
      base.OnMouseUp(e);
      if(DoubleClickActivation) {
        return;
      }
      EditSubitemAt(new Point(e.X, e.Y));
    }

    protected override void OnDoubleClick(EventArgs e) {
      base.OnDoubleClick(e);
      if(!DoubleClickActivation) {
        return;
      }
      // EventArgs carries no position, so the cursor's screen position is converted to client
      // coordinates here.
      Point pt = this.PointToClient(Cursor.Position);
      EditSubitemAt(pt);
    }

    /// <summary>
    /// Raises SubItemClicked only when the point lies on a row; the column index can still be -1
    /// when the point is on a border or to the right of the last column.
    /// </summary>
    private void EditSubitemAt(Point p) {
      int itemIdx, subItemIdx;
      GetSubItemAt(p.X, p.Y, out itemIdx, out subItemIdx);
      if(itemIdx >= 0) {
        OnSubItemClicked(new SubItemEventArgs(itemIdx, subItemIdx));
      }
    }

    protected void OnSubItemBeginEditing(SubItemEventArgs e) {
      if(SubItemBeginEditing != null) {
        SubItemBeginEditing(this, e);
      }
    }

    protected void OnSubItemEndEditing(SubItemEndEditingEventArgs e) {
      if(SubItemEndEditing != null) {
        SubItemEndEditing(this, e);
      }
    }

    protected void OnSubItemClicked(SubItemEventArgs e) {
      if(SubItemClicked != null) {
        SubItemClicked(this, e);
      }
    }

    #region Editing

    /// <summary>
    /// Adds the built-in text box as a child of this list once, then edits with it; later calls
    /// reuse the same box.
    /// </summary>
    public void StartEditing(int inItemIndex, int inSubItemIndex) {
      if(!this.Controls.Contains(m_editTextBox)) {
        this.Controls.Add(m_editTextBox);
      }
      StartEditing(m_editTextBox, inItemIndex, inSubItemIndex);
    }

    /// <summary>
    /// The QueryItemText event is raised here without a null check, so a handler must be attached
    /// before editing starts; both this list and the editing control must also have a parent.
    /// </summary>
    public void StartEditing(Control c, int inItemIndex, int inSubItemIndex) {
      OnSubItemBeginEditing(new SubItemEventArgs(inItemIndex, inSubItemIndex));

      Rectangle rcSubItem = GetSubItemRect(inItemIndex, inSubItemIndex);
      // Clips the rectangle to the list's width; for example, a sub-item at X = -20 with width 100
      // becomes X = 0 with width 80.
      if(rcSubItem.X < 0) {
        rcSubItem.Width += rcSubItem.X;
        rcSubItem.X = 0;
      }
      if(rcSubItem.X + rcSubItem.Width > this.Width) {
        rcSubItem.Width = this.Width - rcSubItem.Left;
      }
      // Moves the rectangle into the coordinates of this list's parent, then shifts it by the gap
      // between that parent's screen origin and the editor parent's, so it lands in the editor's
      // own coordinates.
      rcSubItem.Offset(this.Left + 3, this.Top);

      Point origin = new Point(0, 0);
      Point lvOrigin = this.Parent.PointToScreen(origin);
      Point ctlOrigin = c.Parent.PointToScreen(origin);
      rcSubItem.Offset(lvOrigin.X - ctlOrigin.X, lvOrigin.Y - ctlOrigin.Y);

      c.Bounds = rcSubItem;
      string text;
      QueryItemText(inItemIndex, inSubItemIndex, out text);
      c.Text = text;
      c.Visible = true;
      c.BringToFront();
      c.Focus();

      _editingControl = c;
      // Handlers are removed before they are added, so a repeated call leaves one of each; only a
      // non-cancelled EndEditing removes them for good.
      _editingControl.Leave -= new EventHandler(_editControl_Leave);
      _editingControl.KeyPress -= new KeyPressEventHandler(_editControl_KeyPress);
      _editingControl.Leave += new EventHandler(_editControl_Leave);
      _editingControl.KeyPress += new KeyPressEventHandler(_editControl_KeyPress);

      _editItem = inItemIndex;
      _editSubItem = inSubItemIndex;
    }

    private void _editControl_Leave(object sender, EventArgs e) {
      EndEditing(true);
    }

    /// <summary>
    /// Escape ends the edit and reports the original text; Enter ends it and reports the editor's
    /// text; every other key is left to the editor.
    /// </summary>
    private void _editControl_KeyPress(object sender, KeyPressEventArgs e) {
      switch(e.KeyChar) {
        case (char)27:
          EndEditing(false);
          break;
        case '\r':
          EndEditing(true);
          break;
      }
    }

    /// <summary>
    /// Reports the editor's text when AcceptChanges is true and the row's current text otherwise; a
    /// handler that sets Cancel leaves the edit open with the editor text reset, while any other
    /// outcome hides the editor, detaches the handlers and returns focus to the list.
    /// </summary>
    public void EndEditing(bool AcceptChanges) {
      if(_editingControl == null) {
        return;
      }

      string origText;
      QueryItemText(_editItem, _editSubItem, out origText);
      SubItemEndEditingEventArgs e = new SubItemEndEditingEventArgs(_editItem, _editSubItem, AcceptChanges ? _editingControl.Text : origText, false);
      OnSubItemEndEditing(e);

      if(e.Cancel) {
        _editingControl.Text = origText;
      }
      else {
        _editingControl.Leave -= new EventHandler(_editControl_Leave);
        _editingControl.KeyPress -= new KeyPressEventHandler(_editControl_KeyPress);
        _editingControl.Visible = false;
        _editingControl = null;
        _editItem = INDEX_NO_ITEM;
        _editSubItem = -1;
        this.Focus();
      }
    }

    /// <summary>
    /// Tests only the rows that can be on screen, from the vertical scroll position to that
    /// position plus the page plus two, capped by the item count; with a position of 10 and a page
    /// of 20, rows 10 through 31 are checked.
    /// </summary>
    public void GetSubItemAt(int x, int y, out int outItemIndex, out int outSubItemIndex) {
      outItemIndex = INDEX_NO_ITEM;
      outSubItemIndex = -1;
      Rectangle rc;

      Win32.ScrollInfoStruct si = new Win32.ScrollInfoStruct();
      si.fMask = (int)(Win32.ScrollInfoMask.SIF_RANGE | Win32.ScrollInfoMask.SIF_PAGE | Win32.ScrollInfoMask.SIF_POS);
      si.cbSize = Marshal.SizeOf(si);
      Win32.GetScrollInfo(Handle, (int)Win32.ScrollBarType.SB_VERT, ref si);
      for(int i = si.nPos; i < Math.Min(VirtualItemsCount, si.nPos + si.nPage + 2); i++) {
        rc = GetItemRect(i);
        // Both row edges are inclusive and the scan stops at the first match, so a point on the
        // line between two rows resolves to the upper one.
        if((rc.Bottom >= y) && (y >= rc.Top)) {
          outItemIndex = i;
          break;
        }
      }

      if(outItemIndex != INDEX_NO_ITEM) {
        // Every column is tested, column 0 included; sub-item rectangles are in client coordinates,
        // so horizontal scrolling is already in them. The test on x is strict, so a point on a
        // column border matches nothing.
        for(int col = 0; col < Columns.Count; col++) {
          rc = GetSubItemRect(outItemIndex, col);
          if((rc.Left < x) && (x < rc.Right)) {
            outSubItemIndex = col;
            return;
          }
        }
      }
    }

    #endregion

    [Category("Data")]
    public event QueryItemTextHandler QueryItemText;
    [Category("Data")]
    public event QueryItemImageHandler QueryItemImage;
    [Category("Data")]
    public event QueryItemIndentHandler QueryItemIndent;
    [Category("Data")]
    public event QueryItemHandler QueryItem;
    [Category("Data")]
    public event QueryItemCheckboxStateHandler QueryItemCheckboxState;
    [Category("Data")]
    public event OnItemCheckboxStateChangedHandler OnItemCheckboxStateChanged;
    private LVS_EX styles;

    /// <summary>
    /// Setting the count before the handle exists only stores it; OnHandleCreated later passes the
    /// stored value to the native list.
    /// </summary>
    [Category("Behavior")]
    public int VirtualItemsCount {
      get {
        return m_virtualItemsCount;
      }
      set {
        m_virtualItemsCount = value;
        if(!this.IsHandleCreated) {
          return;
        }
        this.SetVirtualItemCount();
      }
    }

    /// <summary>
    /// In this List, it is a list index.
    /// </summary>
    public int[] EditableColumns {
      get {
        return m_editableColumns.ToArray();
      }
      set {
        m_editableColumns = new List<int>(value);
      }
    }
    /// <summary>
    /// Hides the base property so the icon views cannot be chosen; every other view passes through.
    /// </summary>
    public new View View {
      get {
        return base.View;
      }
      set {
        if(value == View.LargeIcon || value == View.SmallIcon) {
          throw new System.ArgumentException("Icon views are invalid for virtual ListViews", "View");
        }
        base.View = value;
      }
    }
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        // ORs the constant into the window style each time the handle is created, so it also
        // applies to recreated handles.
        cp.Style |= LVM_FIRST;
        return cp;
      }
    }

    /// <summary>
    /// Read by IsInputKey to decide whether Tab stays with the list instead of moving focus.
    /// </summary>
    public bool CatchTabAsInputKey = false;

    protected override void Dispose(bool disposing) {
      if(disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
    }
    #endregion



    public bool DoubleClickActivation {
      get {
        return _doubleClickActivation;
      }
      set {
        _doubleClickActivation = value;
      }
    }


    /// <summary>
    /// Details view is set here, and the editable-column list and built-in text box are created, so
    /// both exist before any edit or key press.
    /// </summary>
    public VirtualListView() {
      this.View = View.Details;
      this.Sorting = SortOrder.None;
      m_editableColumns = new List<int>();
      m_editTextBox = new TextBox();
    }

    /// <summary>
    /// Redraws the visible items.
    /// </summary>
    public void Invalidate() {
      // Uses the same visible range as GetSubItemAt and invalidates each row's rectangle, so only
      // rows that may be on screen are repainted.
      SuspendLayout();
      BeginUpdate();
      Win32.ScrollInfoStruct si = new Win32.ScrollInfoStruct();
      si.fMask = (int)(Win32.ScrollInfoMask.SIF_RANGE | Win32.ScrollInfoMask.SIF_PAGE | Win32.ScrollInfoMask.SIF_POS);
      si.cbSize = Marshal.SizeOf(si);
      Win32.GetScrollInfo(Handle, (int)Win32.ScrollBarType.SB_VERT, ref si);
      int last = VirtualItemsCount;
      if((si.nPos + si.nPage + 2) < last) {
        last = si.nPos + si.nPage + 2;
      }
      for(int i = si.nPos; i < last; i++) {
        Invalidate(GetItemRect(i));
      }
      EndUpdate();
      ResumeLayout();
    }

    /// <summary>
    /// Invalidate a single item, but only if it is in the visible range.
    /// </summary>
    /// <param name="nItemIdx"></param>
    public void InvalidateItem(int nItemIdx) {
      SuspendLayout();
      BeginUpdate();
      Win32.ScrollInfoStruct si = new Win32.ScrollInfoStruct();
      si.fMask = (int)(Win32.ScrollInfoMask.SIF_RANGE | Win32.ScrollInfoMask.SIF_PAGE | Win32.ScrollInfoMask.SIF_POS);
      si.cbSize = Marshal.SizeOf(si);
      Win32.GetScrollInfo(Handle, (int)Win32.ScrollBarType.SB_VERT, ref si);

      // Indexes outside the visible range are ignored, so a call for an off-screen row costs only
      // the scroll query.
      if((nItemIdx >= si.nPos) && (nItemIdx < (Math.Min(VirtualItemsCount, si.nPos + si.nPage + 2)))) {
        Invalidate(GetItemRect(nItemIdx));
      }
      EndUpdate();
      ResumeLayout();
    }

    #region Select

    /// <summary>
    /// Select or deselect an item.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="selected"></param>
    public void SelectItem(int index, bool selected) {
      IntPtr pItem = IntPtr.Zero;
      try {
        // State and stateMask hold the same single bit, so only that bit changes: set when
        // selected is true, cleared otherwise.
        uint state = (uint)(selected ? 0x2 : 0);
        // LVITEM.state: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/commctls/listview/structures/lvitem.asp
        // LVITEM.mask: http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/commctls/listview/structures/lvitem.asp
        LVITEM lvItem = default(LVITEM);
        lvItem.mask = 8;
        lvItem.iItem = index;
        lvItem.iSubItem = 0;
        lvItem.state = state;
        lvItem.stateMask = 0x2;
        pItem = Marshal.AllocHGlobal(Marshal.SizeOf(lvItem.GetType()));
        Marshal.StructureToPtr(lvItem, pItem, true);
        WindowsFunction.SendMessage(this.Handle, 0x102B, new IntPtr(index), pItem);
      }
      catch(Exception ex) {
        // Errors are traced and rethrown; the unmanaged buffer is freed in finally whether or not
        // the message succeeded.
        Trace.WriteLine("VirtualListView.SetItemState error=" + ex.Message);
        throw ex;
      }
      finally {
        if(pItem != IntPtr.Zero) {
          Marshal.FreeHGlobal(pItem);
        }
      }
    }

    #endregion

    #region Checkboxes

    /// <summary>
    /// Needs both checkbox events; the item's state is read, flipped and reported, and if the item
    /// is selected the same new state is reported for every selected row. For example, toggling row
    /// 3 while rows 3, 5 and 7 are selected reports row 3 and then rows 3, 5 and 7.
    /// </summary>
    private void ToggleCheckBox(int nItemIdx) {
      if((OnItemCheckboxStateChanged != null) && (QueryItemCheckboxState != null)) {
        bool bState;
        QueryItemCheckboxState(nItemIdx, out bState);
        bState = !bState;
        OnItemCheckboxStateChanged(nItemIdx, bState);

        bool bFound = false;
        foreach(int idx in this.SelectedIndices) {
          if(idx == nItemIdx) {
            bFound = true;
            break;
          }
        }

        if(bFound == true) {
          foreach(int idx in this.SelectedIndices) {
            OnItemCheckboxStateChanged(idx, bState);
          }
        }

      }
      // Repaints the visible rows even when no handlers are attached.
      Invalidate();
    }

    #endregion

    private void SetVirtualItemCount() {
      WindowsFunction.SendMessage(this.Handle, 0x102F, new IntPtr(m_virtualItemsCount), IntPtr.Zero);
    }

    /// <summary>
    /// Only the sub-structures the native list asked for by its mask are filled; text is written
    /// straight into the list's buffer, while image, check state and indent are written back by
    /// copying the whole structure over the message's pointer.
    /// </summary>
    protected void OnDispInfoNotice(ref Message m, bool useAnsi) {
      LVDISPINFO disp = (LVDISPINFO)m.GetLParam(typeof(LVDISPINFO));

      string text;

      if((disp.item.mask & 0x1 /*LVIF_TEXT*/) != 0) {
        if(QueryItemText != null) {
          QueryItemText(disp.item.iItem, disp.item.iSubItem, out text);
          if(text != null) {
            try {
              // len -1 because we need a place for the trailing \0
              int l = Math.Min(disp.item.cchTextMax - 1, text.Length);
              char[] buff = new char[l + 1];
              text.CopyTo(0, buff, 0, l);
              buff[l] = '\0';
              Marshal.Copy(buff, 0, disp.item.pszText, buff.Length);
            }
            catch(Exception) {
            }
          }
        }
      }

      if((disp.item.mask & 0x2 /*LVIF_IMAGE*/) != 0) {
        int imageIdx = 0;

        // Check state is supplied only when the native list asks for the image, and defaults to
        // unchecked when no QueryItemCheckboxState handler exists.
        if(CheckBoxes) {
          bool bIsChecked = false;
          disp.item.mask |= 0x8 /*LVIF_STATE*/;
          disp.item.stateMask = (uint)LVIS.STATEIMAGEMASK;
          if(null != QueryItemCheckboxState) {
            QueryItemCheckboxState(disp.item.iItem, out bIsChecked);
          }
          if(true == bIsChecked)
            disp.item.state = 0x2000;
          else
            disp.item.state = 0x1000;
        }

        // Without a QueryItemImage handler every row gets image 0.
        if(QueryItemImage != null) {
          QueryItemImage(disp.item.iItem, disp.item.iSubItem, out imageIdx);
        }
        disp.item.iImage = imageIdx;
        Marshal.StructureToPtr(disp, m.LParam, false);
      }

      if((disp.item.mask & 0x10 /*LVIF_INDENT*/) != 0) {
        int indent = 0;
        if(QueryItemIndent != null) {
          QueryItemIndent(disp.item.iItem, out indent);
        }
        disp.item.iIndent = indent;
        Marshal.StructureToPtr(disp, m.LParam, false);
      }

      m.Result = new IntPtr(0);
    }

    private List<int> m_editableColumns;
    private TextBox m_editTextBox;

    protected override void OnKeyDown(KeyEventArgs e) {
      base.OnKeyDown(e);
      // Selects rows one message at a time, so the cost grows with the item count.
      if(e.Control == true && e.KeyCode == Keys.A) {
        for(int i = 0; i < m_virtualItemsCount; i++)
          SelectItem(i, true);
      }
    }

    protected override void WndProc(ref Message m) {
      bool bHandled = false;
      switch(m.Msg) {
        // Header notifications only end the edit; they are not marked handled, so the base window
        // procedure still processes them.
        case WM_NOTIFY: {
            NMHDR hdr = (NMHDR)m.GetLParam(typeof(NMHDR));
            if((hdr.code == HDN_BEGINDRAG) ||
               (hdr.code == HDN_ITEMCHANGINGA) ||
               (hdr.code == HDN_ITEMCHANGINGW)) {
              EndEditing(false);
            }
          }
          break;
        case WM_KEYDOWN: {
            IntPtr key = m.WParam;
            // Space toggles the row whose index the message returns and is marked handled, so the
            // base control never sees it; -1 means no row is focused.
            if(((ushort)(key.ToInt32())) == VK_SPACE) {
              IntPtr focItem = WindowsFunction.SendMessage(this.Handle, 0x1042, IntPtr.Zero, IntPtr.Zero);
              int focIdx = focItem.ToInt32();
              if(focIdx != INDEX_NO_ITEM)
                ToggleCheckBox(focIdx);
              bHandled = true;
            }
            else if((((ushort)(key.ToInt32())) == VK_F2) && (m_editableColumns.Contains(0) == true) && (GetFocusedItemIdx() >= 0)) {
              StartEditing(GetFocusedItemIdx(), 0);
            }
          }
          break;

        #region NotifyMessage
        case 0x204E /*WM_NOTIFY+WM_REFLECT*/: {
            NMHDR hdr = (NMHDR)m.GetLParam(typeof(NMHDR));
            switch(hdr.code) {
              #region Defaulthandler
              // Answering this notification here is what supplies row contents; it never reaches
              // the base control.
              case -177 /*LVN_GETDISPINFOW*/: {
                  OnDispInfoNotice(ref m, false);
                  bHandled = true;

                  break;
                }

              case -109 /*LVN_BEGINDRAG*/: {
                  OnBeginItemDrag(MouseButtons.Left, ref m);
                  bHandled = true;

                  break;
                }

              case -111 /*LVN_BEGINRDRAG*/: {
                  OnBeginItemDrag(MouseButtons.Right, ref m);
                  bHandled = true;

                  break;
                }

              // Hit-tests the click point and toggles only when it lands on the state icon outside
              // the rectangle of sub-item 0; the click is then marked handled, so the base control
              // never processes it.
              case -2 /*NM_CLICK*/: {
                  NMLISTVIEW nmlv = (NMLISTVIEW)m.GetLParam(typeof(NMLISTVIEW));
                  LVHITTESTINFO lvhti = new LVHITTESTINFO();
                  lvhti.pt = nmlv.ptAction;

                  int itemIdx = WindowsFunction.SendMessageHitTest(this.Handle, 0x1039 /*LVM_SUBITEMHITTEST*/, IntPtr.Zero, ref lvhti);
                  if(itemIdx != INDEX_NO_ITEM) {
                    System.Drawing.Rectangle rItemBounds = GetSubItemRect(itemIdx, 0);

                    // there was def. a checkbox, and we need to update that state.
                    if((((lvhti.flags & 8 /*LVHT_ONITEMSTATEICON*/) == 8) && (rItemBounds.Contains(lvhti.pt.x, lvhti.pt.y) == false)))
                      ToggleCheckBox(itemIdx);


                    Invalidate();
                  }
                  bHandled = true;
                }
                break;

              #endregion
            }
          }
          break;
          #endregion


      }
      // Messages not handled above go to the base control, and any exception it throws is traced
      // and dropped.
      if(bHandled == false) {
        try {
          base.WndProc(ref m);
        }
        catch(Exception ex) {
          Trace.WriteLine(string.Format("Message {0} caused an exception: {1}", m, ex.Message));
        }
      }

    }

    /// <summary>
    /// With no QueryItem handler an empty item is returned; with a handler that yields null, an
    /// ArgumentException is thrown.
    /// </summary>
    protected ListViewItem GetItem(int idx) {
      ListViewItem item = null;

      if(QueryItem != null) {
        QueryItem(idx, out item);
      }
      else {
        item = new ListViewItem();
      }
      if(item == null) {
        throw new System.ArgumentException("cannot find item " + idx.ToString() + " via QueryItem event");
      }
      return item;
    }

    /// <summary>
    /// Returns -1 if no item has the focused state.
    /// </summary>
    /// <returns></returns>
    public int GetFocusedItemIdx() {
      IntPtr ptr = WindowsFunction.SendMessage(this.Handle, 0x100C, new IntPtr(-1), new IntPtr(1));
      return ptr.ToInt32();
    }

    /// <summary>
    /// The dragged item is null when no QueryItem handler is attached.
    /// </summary>
    protected void OnBeginItemDrag(MouseButtons mouseButton, ref Message m) {
      NMLISTVIEW l = (NMLISTVIEW)m.GetLParam(typeof(NMLISTVIEW));
      ListViewItem item = null;
      if(QueryItem != null) {
        QueryItem(l.iItem, out item);
      }
      OnItemDrag(new ItemDragEventArgs(mouseButton, item));
    }

    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      // Sends the count stored while no handle existed, so setting VirtualItemsCount early still
      // takes effect.
      SetVirtualItemCount();
    }
    protected override void OnHandleDestroyed(EventArgs e) {
      // The count is reset to 0 only when the handle goes for good; a handle recreated for a style
      // change gets the stored count again in OnHandleCreated.
      if(!RecreatingHandle) {
        VirtualItemsCount = 0;
      }
      base.OnHandleDestroyed(e);
    }

    #region Image

    /// <summary>
    /// Builds one item structure holding row, sub-item and image index, copies it to unmanaged
    /// memory for the message, and frees it in finally.
    /// </summary>
    public void SetItemImage(int inItemIndex, int inSubItemIndex, int inImageIndex) {
      IntPtr pItem = IntPtr.Zero;
      try {
        LVITEM lvItem = default(LVITEM);
        lvItem.mask = 3;
        lvItem.iItem = inItemIndex;
        lvItem.iSubItem = inSubItemIndex;
        lvItem.iImage = inImageIndex;
        pItem = Marshal.AllocHGlobal(Marshal.SizeOf(lvItem.GetType()));
        Marshal.StructureToPtr(lvItem, pItem, true);
        WindowsFunction.SendMessage(this.Handle, 0x1006, new IntPtr(inItemIndex), pItem);
      }
      catch(Exception ex) {
        Trace.WriteLine("VirtualListView.SetItemState error=" + ex.Message);
        throw ex;
      }
      finally {
        if(pItem != IntPtr.Zero) {
          Marshal.FreeHGlobal(pItem);
        }
      }
    }

    #endregion

    /// <summary>
    /// Reads the current extended styles and ORs in double buffering and border selection, so
    /// styles already set are kept; reading Handle creates the window if needed.
    /// </summary>
    public void SetExStyles() {
      styles = (LVS_EX)WindowsFunction.SendMessage(Handle, 0x1037, IntPtr.Zero, IntPtr.Zero).ToInt32();
      styles |= LVS_EX.DOUBLEBUFFER | LVS_EX.BORDERSELECT;
      WindowsFunction.SendMessage(Handle, 0x1036, IntPtr.Zero, new IntPtr((int)styles));
    }

    public void SetExStyles(LVS_EX exStyle) {
      styles = (LVS_EX)WindowsFunction.SendMessage(Handle, 0x1037, IntPtr.Zero, IntPtr.Zero).ToInt32();
      styles |= exStyle;
      WindowsFunction.SendMessage(Handle, 0x1036, IntPtr.Zero, new IntPtr((int)styles));
    }

    /// <summary>
    /// The first message's result is used as the window that receives the image list handle.
    /// </summary>
    public static void AttachImageListToHeader(System.Windows.Forms.ListView inListView, System.Windows.Forms.ImageList inImageList) {
      IntPtr hHeader = Win32.SendMessage(inListView.Handle, 4127, IntPtr.Zero, IntPtr.Zero);
      Win32.SendMessage(hHeader, 4616, IntPtr.Zero, inImageList.Handle);
    }

    #region GetItemRect

    public Rectangle GetItemRect(int iItem) {
      return GetItemRect(iItem, ItemBoundsPortion.LVIR_BOUNDS);
    }

    public Rectangle GetItemRect(int iItem, ItemBoundsPortion bound) {
      IntPtr pRect = IntPtr.Zero;
      try {
        Rectangle rc = new Rectangle();
        // X carries the requested bounds portion into the message, which overwrites the buffer
        // with the result as edges, turned here into width and height.
        rc.X = (int)bound;
        pRect = Marshal.AllocHGlobal(Marshal.SizeOf(rc));
        Marshal.StructureToPtr(rc, pRect, true);
        Win32.SendMessage(this.Handle, 4110, new IntPtr(iItem), pRect);
        RECT edges = (RECT)Marshal.PtrToStructure(pRect, typeof(RECT));
        return Rectangle.FromLTRB(edges.left, edges.top, edges.right, edges.bottom);
      }
      finally {
        Marshal.FreeHGlobal(pRect);
      }
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct RECT {
      public int left;
      public int top;
      public int right;
      public int bottom;
    }

    [DllImport("User32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref RECT lParam);

    /// <summary>
    /// Top carries the sub-item index into the message, which overwrites the same struct with edges
    /// that are converted here to width and height.
    /// </summary>
    public Rectangle GetSubItemRect(int iItem, int inSubItem) {
      RECT rect = new RECT();
      rect.top = inSubItem;
      rect.left = 2;

      SendMessage(this.Handle, 0x1038 /*LVM_GETSUBITEMRECT*/, new IntPtr(iItem), ref rect);
      return new Rectangle(rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
    }

    protected override bool IsInputKey(Keys keyData) {
      switch(keyData) {
        // Only a bare Tab is affected; Tab with modifiers falls to the base test.
        case Keys.Tab:
          return CatchTabAsInputKey;

        default:
          return base.IsInputKey(keyData);
      }
    }

    #endregion
  }

}
