/*
 * Declares the Windows Script Host shortcut interface, so managed code can set a .lnk file's
 * target, working directory and description and then save it. TypeIdentifier with the Guid makes
 * this an embedded interop type, equivalent to any interface with the same GUID. Calls dispatch by
 * DispId, so each id must match the COM interface.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
  [ComImport]
  [TypeIdentifier]
  [DefaultMember("FullName")]
  [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
  public interface IWshShortcut
  {
    /// <summary>
    /// DispId 0 and DefaultMember make FullName, the shortcut file's path, the default member; it
    /// is read-only.
    /// </summary>
    [DispId(0)]
    string FullName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0)] get; }

    [DispId(1001)]
    string Description
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(1001)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(1001)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }

    [DispId(1005)]
    string TargetPath
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(1005)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(1005)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }

    [DispId(1007)]
    string WorkingDirectory
    {
      [MethodImpl(MethodImplOptions.InternalCall)]
      [return: MarshalAs(UnmanagedType.BStr)]
      [DispId(1007)]
      get;
      [MethodImpl(MethodImplOptions.InternalCall)]
      [DispId(1007)]
      [param: In]
      [param: MarshalAs(UnmanagedType.BStr)]
      set;
    }

    /// <summary>
    /// Writes the shortcut to FullName; the setters alone change nothing on disk.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2001)]
    void Save();
  }
}
