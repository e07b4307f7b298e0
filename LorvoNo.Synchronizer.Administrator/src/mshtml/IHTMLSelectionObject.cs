/*
 * Managed COM declaration of the MSHTML selection object, which creates a range over the current
 * selection.
 */
namespace mshtml
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier]
    public interface IHTMLSelectionObject
    {
        /// <summary>
        /// The range comes back as plain IDispatch, so callers cast it to a range interface such as
        /// IHTMLTxtRange.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x3e9)]
        object createRange();
    }
}
