using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Event data for a debug log message from the native layer; it has no public constructor and
    /// is only obtained from a handle through GetOrCreateInstance.
    /// </summary>
    public class OnLogDebugEventArgs : EventArgs, ICachedObject
    {
        internal nint handle;
        protected OnLogDebugEventArgs(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_on_log_debug_event_args_addref(ahandle);
            }

            // Cached so that repeated lookups for the same native event arguments share a single
            // wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases the one native reference held by this wrapper.
        /// </summary>
        ~OnLogDebugEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_on_log_debug_event_args_release(handle));
            handle = IntPtr.Zero;
        }

        public string Message {
            get {
                string outval;

                // The message is copied out through the marshaller on every read, so each access
                // makes a native call.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_on_log_debug_event_args_get_message(handle, out outval));

                return outval;
            }
        }

        /// <summary>
        /// The cookie is the raw handle value used as the cache key.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static OnLogDebugEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static OnLogDebugEventArgs GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only when no wrapper exists yet for this cookie.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new OnLogDebugEventArgs(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // A zero handle is never a valid cache key.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // Handle 0x3000 becomes cookie 12288 with no loss of bits.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Cookie 12288 converts back to handle 0x3000.
            return new IntPtr((long)cookie);
        }
    }
}
