/*
 * Carries the end of editing one sub-item: a display text and a cancel flag that handlers can both
 * change, plus the row and sub-item indices kept by the base arguments.
 */
namespace GuideTool
{
  public class SubItemEndEditingEventArgs : SubItemEventArgs
  {
    private string _text = string.Empty;
    private bool _cancel = true;

    public SubItemEndEditingEventArgs(int item, int subItem, string display, bool cancel)
      : base(item, subItem)
    {
      _text = display;
      _cancel = cancel;
    }

    public string DisplayText
    {
      set
      {
        _text = value;
      }
      get
      {
        return _text;
      }
    }

    public bool Cancel
    {
      set
      {
        _cancel = value;
      }
      get
      {
        return _cancel;
      }
    }
  }
}
