/*
 * Managed COM declaration of an MSHTML text range that can be collapsed, selected, or filled with
 * pasted HTML.
 */
namespace mshtml
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
    public interface IHTMLTxtRange
    {
        [DispId(0x3f5)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void collapse([In] bool Start = true);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x400)]
        void select();
        [DispId(0x402)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void pasteHTML([In, MarshalAs(UnmanagedType.BStr)] string html);
    }
}
