/*
 * In each struct the field order must match the native one, because sequential layout marshals
 * fields in declaration order; reordering or retyping a field shifts every later offset.
 */
using System;
using System.Runtime.InteropServices;

namespace GuideTool
{
  // The Win32 list view and scroll bar calls, structs and values that VirtualListView uses, laid out
  // as user32.dll and comctl32 expect them. Mono on Linux has no user32.dll, so none of it runs there.

  public enum ItemBoundsPortion
  {
    LVIR_BOUNDS = 0,
  }

  [Flags]
  public enum LVS_EX
  {
    BORDERSELECT = 0x00008000,
    DOUBLEBUFFER = 0x00010000,
  }

  [Flags]
  public enum LVIS : uint
  {
    /// <summary>
    /// An item's state image index sits in bits 12 to 15 of its state, so shifting the masked value
    /// right by 12 gives it, for example 0x2000 gives 2.
    /// </summary>
    STATEIMAGEMASK = 0xF000,
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct POINT
  {
    public int x;
    public int y;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NMHDR
  {
    public IntPtr hwndFrom;
    /// <summary>
    /// In native code idFrom is pointer-sized, so IntPtr keeps code at the right offset on both
    /// 32-bit and 64-bit processes.
    /// </summary>
    public IntPtr idFrom;
    public int code;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct LVITEM
  {
    /// <summary>
    /// The mask tells which of the following fields are valid or requested.
    /// </summary>
    public uint mask;
    public int iItem;
    public int iSubItem;
    public uint state;
    public uint stateMask;
    public IntPtr pszText;
    public int cchTextMax;
    public int iImage;
    public IntPtr lParam;
    public int iIndent;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct LVDISPINFO
  {
    public NMHDR hdr;
    public LVITEM item;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct NMLISTVIEW
  {
    public NMHDR hdr;
    public int iItem;
    public int iSubItem;
    public uint uNewState;
    public uint uOldState;
    public uint uChanged;
    public POINT ptAction;
  }

  [StructLayout(LayoutKind.Sequential)]
  public struct LVHITTESTINFO
  {
    public POINT pt;
    public uint flags;
    public int iItem;
    public int iSubItem;
  }

  public static class Win32
  {
    public enum ScrollBarType
    {
      SB_VERT = 1,
    }

    [Flags]
    public enum ScrollInfoMask
    {
      SIF_RANGE = 0x1,
      SIF_PAGE = 0x2,
      SIF_POS = 0x4,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ScrollInfoStruct
    {
      /// <summary>
      /// Before GetScrollInfo reads the struct, cbSize must hold its size, which is 28 bytes for
      /// seven ints.
      /// </summary>
      public int cbSize;
      /// <summary>
      /// Set fMask from ScrollInfoMask; SIF_RANGE | SIF_PAGE | SIF_POS is 7 and fills nMin, nMax,
      /// nPage and nPos.
      /// </summary>
      public int fMask;
      public int nMin;
      public int nMax;
      public int nPage;
      public int nPos;
      public int nTrackPos;
    }

    [DllImport("user32.dll")]
    public static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, ref ScrollInfoStruct lpsi);

    [DllImport("user32.dll")]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
  }

  public static class WindowsFunction
  {
    [DllImport("user32.dll")]
    public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// This is the same user32 SendMessage entry, declared with the hit-test record by reference so
    /// the list view can write iItem and iSubItem back into it.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern int SendMessageHitTest(IntPtr hWnd, int msg, IntPtr wParam, ref LVHITTESTINFO lParam);
  }
}
