/*
 * Exposes a native string-to-string dictionary through the dictionary base class by routing the
 * count, key-by-position, read, write and remove-by-key hooks to native calls on a single handle.
 * Each call goes through CheckStatus, so a native failure surfaces as an exception.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Internal projected dictionary type
    /// </summary>
    internal class IDictionary_String_String : BasePrivateDictionary<string, string>
    {
        internal IntPtr handle;

        /// <summary>
        /// When transfer is true the wrapper adopts a reference the caller already holds; when it
        /// is false it takes its own reference with addref. The wrapper is not added to
        /// ProjectedObjectCache, so two wrappers for one handle can exist, each holding its own
        /// reference.
        /// </summary>
        internal IDictionary_String_String(IntPtr ahandle, bool transfer)
        {
            handle = ahandle;
            if (!transfer) { NativeLibrary.ssc_idictionary_string_string_addref(ahandle); }
        }
        /// <summary>
        /// Releases the single reference this wrapper owns, whichever way it was obtained, then
        /// zeroes the handle.
        /// </summary>
        ~IDictionary_String_String()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_release(handle));
            handle = IntPtr.Zero;
        }
        protected override int InternalGetCount() { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_get_count(handle, out var result)); return result; }
        protected override string InternalGetKey(int index) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_get_key(handle, index, out var result)); return result; }
        protected override string InternalGetItem(string key) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_get_item(handle, key, out var result)); return result; }
        protected override void InternalSetItem(string key, string value) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_set_item(handle, key, value)); }
        protected override void InternalRemoveKey(string key) { NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_idictionary_string_string_remove_key(handle, key)); }
    }
}
