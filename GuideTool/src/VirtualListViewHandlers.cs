using System.Windows.Forms;

namespace GuideTool
{
  // The events that VirtualListView raises; the Query handlers answer for the row (and column)
  // that the list asks about.
  public delegate void SubItemEventHandler(object sender, SubItemEventArgs e);
  public delegate void SubItemEndEditingEventHandler(object sender, SubItemEndEditingEventArgs e);
  public delegate void QueryItemTextHandler(int item, int subItem, out string text);
  public delegate void QueryItemImageHandler(int item, int subItem, out int imageIndex);
  public delegate void QueryItemIndentHandler(int item, out int indent);
  public delegate void QueryItemHandler(int item, out ListViewItem lvItem);
  public delegate void QueryItemCheckboxStateHandler(int item, out bool isChecked);
  public delegate void OnItemCheckboxStateChangedHandler(int item, bool isChecked);
}
