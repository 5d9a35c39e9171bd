/*
 * Backs the list base class with a native string list: each of the four hooks becomes one native
 * call on the stored handle, and its status is checked with CheckStatus. Indexes are passed
 * through to the native side unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Internal projected interface type
    /// </summary>
    internal class IList_String : BasePrivateList<string>
    {
        internal IntPtr handle;

        /// <summary>
        /// With transfer false an addref makes this wrapper own one reference of its own; with true
        /// it takes over the caller's reference. The finalizer below releases exactly that one
        /// reference.
        /// </summary>
        internal IList_String(IntPtr ahandle, bool transfer)
        {
            handle = ahandle;
            if (!transfer) { NativeLibrary.ssc_ilist_string_addref(ahandle); }
        }
        ~IList_String()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_ilist_string_release(handle));
            handle = IntPtr.Zero;
        }
        protected override int InternalGetCount() { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_ilist_string_get_count(handle, out var result)); return result; }
        protected override string InternalGetItem(int index) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_ilist_string_get_item(handle, index, out var result)); return result; }
        protected override void InternalSetItem(int index, string value) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_ilist_string_set_item(handle, index, value)); }
        protected override void InternalRemoveItem(int index) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_ilist_string_remove_item(handle, index)); }
    }
}
