/*
 * Declares a COM interface through which managed code logs in, reads the session's user, owner,
 * connection and version details, and obtains related COM objects such as associates, settings and
 * preferences. Every member has no managed body, so each call goes to the COM object, with strings
 * returned as BSTRs and objects as interface pointers.
 */
namespace SuperOffice.COM.SuperOfficeDB
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interop type matched to the registered interface by this GUID, so the GUID must
    /// not change. Members are dispatched by DispId, not by order or name, so each DispId must
    /// match the component's.
    /// </summary>
    [Guid("A169B46D-F475-40FF-8F94-B2DE7EEEE2A0"), ComImport]
    public interface IDatabase
    {
        [DispId(1)]
        string Username { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        string Password { [MethodImpl(MethodImplOptions.InternalCall), DispId(2)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Both arguments are passed in only, so any change the component makes to them does not
        /// flow back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        bool Login([In, MarshalAs(UnmanagedType.BStr)] string Username, [In, MarshalAs(UnmanagedType.BStr)] string Password);
        /// <summary>
        /// The returned interface pointer is wrapped by the runtime, so callers receive a managed
        /// proxy for the associate object.
        /// </summary>
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        SOAssociate GetAssociate([In] int AssociateId);

        /// <summary>
        /// DispIds here are written in hex; 0x1d is 29.
        /// </summary>
        [DispId(0x1d)]
        SOTravelInterface TravelInterface { [DispId(0x1d), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(0x22)]
        int UserAssociateId { [DispId(0x22), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x24)]
        int OwnerContactId { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x24)] get; }

        [DispId(0x25)]
        SOSettings Settings { [DispId(0x25), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// DispId 40 is decimal, falling between 0x25 (37) and 0x2d (45).
        /// </summary>
        [DispId(40)]
        SOPreference Preferences { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(40)] get; }

        [DispId(0x2d)]
        string ActualDSN { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x2d)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(0x2e)]
        string ActualPrefix { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x2e), MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(50)]
        float Version { [MethodImpl(MethodImplOptions.InternalCall), DispId(50)] get; }
        /// <summary>
        /// 0x3b is DispId 59.
        /// </summary>
        [DispId(0x3b), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetADOConnectionString();
    }
}
