using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Event data for a session update; it exposes the current session status.
    /// </summary>
    public class SessionUpdatedEventArgs : EventArgs, ICachedObject
    {
        internal nint handle;
        protected SessionUpdatedEventArgs(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_session_updated_event_args_addref(ahandle);
            }

            // Cached so that repeated lookups share one wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases the wrapper's native reference.
        /// </summary>
        ~SessionUpdatedEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_updated_event_args_release(handle));
            handle = IntPtr.Zero;
        }

        public SessionStatus Status {
            get {
                nint outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_updated_event_args_get_status(handle, out outval));

                // A zero handle maps to null; otherwise the returned reference is adopted into a
                // cached SessionStatus.
                return (outval != IntPtr.Zero) ? SessionStatus.GetOrCreateInstance(outval, true) : null;
            }
        }

        /// <summary>
        /// The cookie is the handle value.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SessionUpdatedEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SessionUpdatedEventArgs GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory is used only when the cookie is missing from the cache.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SessionUpdatedEventArgs(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // A zero handle cannot be a cache key.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Restores the pointer from the cookie.
            return new IntPtr((long)cookie);
        }
    }
}
