/*
 * Declares a dual COM interface that is imported by GUID and implemented outside this code, so
 * managed callers reach it through a runtime-generated wrapper, and every string crosses the
 * boundary as a BSTR.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SolviDex
{
    /// <summary>
    /// Declaration order fixes the vtable slots of this dual, dispatchable interface, so reordering
    /// or inserting members breaks early-bound calls even though each member has a DispId.
    /// </summary>
    [Guid("3EC46D53-A317-46A4-AE59-46C3F19DB031")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IXlateHelper
    {
        /// <summary>
        /// InternalCall with Runtime code type leaves the member without a managed body, so the
        /// runtime forwards each call to the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        void SetEnginePair([In, MarshalAs(UnmanagedType.BStr)] string bstrPair);
        /// <summary>
        /// The returned BSTR is converted to a managed string by the marshaler.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(2)]
        string SyncTranslate([MarshalAs(UnmanagedType.BStr), In] string bstrSrc);
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EditCommonPreferences();
        /// <summary>
        /// The result arrives as a raw int with no bool marshaling, so callers interpret the value
        /// themselves.
        /// </summary>
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int IsEngineAvailable([In, MarshalAs(UnmanagedType.BStr)] string bstrPair);
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetEngineName([MarshalAs(UnmanagedType.BStr), In] string bstrPair);
        /// <summary>
        /// Late-bound callers find this member by DispId 6 and early-bound callers by its slot
        /// after GetEngineName.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SyncTranslateForWord([MarshalAs(UnmanagedType.BStr), In] string bstrSrc);
    }
}
