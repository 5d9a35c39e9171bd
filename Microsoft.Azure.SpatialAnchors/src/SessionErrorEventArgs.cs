using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Event data for a session error: the error code, a message and the watcher involved, if any.
    /// </summary>
    public class SessionErrorEventArgs : EventArgs, ICachedObject
    {
        internal nint handle;
        protected SessionErrorEventArgs(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_session_error_event_args_addref(ahandle);
            }

            // Cached so that a single native event maps to a single wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases the one native reference held by this wrapper.
        /// </summary>
        ~SessionErrorEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_error_event_args_release(handle));
            handle = IntPtr.Zero;
        }

        public CloudSpatialErrorCode ErrorCode {
            get {
                CloudSpatialErrorCode outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_error_event_args_get_error_code(handle, out outval));

                return outval;
            }
        }
        public string ErrorMessage {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_error_event_args_get_error_message(handle, out outval));

                return outval;
            }
        }
        public CloudSpatialAnchorWatcher Watcher {
            get {
                nint outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_error_event_args_get_watcher(handle, out outval));

                // Returns null when the native layer reports no watcher, as a zero handle.
                return (outval != IntPtr.Zero) ? CloudSpatialAnchorWatcher.GetOrCreateInstance(outval, true) : null;
            }
        }

        /// <summary>
        /// The cookie equals the handle.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SessionErrorEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SessionErrorEventArgs GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only when no wrapper for this cookie is cached yet.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SessionErrorEventArgs(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // A zero handle is rejected as a key.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Turns the cookie back into the original pointer.
            return new IntPtr((long)cookie);
        }
    }
}
