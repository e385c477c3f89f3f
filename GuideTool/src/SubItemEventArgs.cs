/*
 * Event arguments holding a row index and a sub-item index, both set once by the constructor and
 * read-only after that.
 */
namespace GuideTool
{
  public class SubItemEventArgs : System.EventArgs
  {
    private int _subItemIndex = -1;
    private int _item = -1;

    public SubItemEventArgs(int inItemIndex, int inSubItemIndex)
    {
      _subItemIndex = inSubItemIndex;
      _item = inItemIndex;
    }

    public int SubItem
    {
      get
      {
        return _subItemIndex;
      }
    }

    public int Item
    {
      get
      {
        return _item;
      }
    }
  }
}
