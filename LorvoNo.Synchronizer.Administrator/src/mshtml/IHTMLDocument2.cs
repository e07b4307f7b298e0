/*
 * Partial managed declaration of the MSHTML document COM interface, exposing its design mode and
 * current selection.
 */
namespace mshtml
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid and TypeIdentifier make the runtime treat this as the same interface as other
    /// definitions with this identity.
    /// </summary>
    [ComImport, Guid("332C4425-26CB-11D0-B483-00C04FD90119"), TypeIdentifier]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        /// <summary>
        /// designMode is marshalled as a BSTR string in both directions.
        /// </summary>
        [DispId(0x3f6)]
        string designMode { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f6)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f6)] [param: MarshalAs(UnmanagedType.BStr)] [param: In] set; }

        [DispId(0x3f9)]
        IHTMLSelectionObject selection { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3f9)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
