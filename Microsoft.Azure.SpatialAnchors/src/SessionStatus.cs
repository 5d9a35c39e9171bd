using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Read-only snapshot of session progress values, hashes and user feedback, read from the
    /// native layer on each access.
    /// </summary>
    public class SessionStatus : ICachedObject
    {
        internal nint handle;
        protected SessionStatus(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_session_status_addref(ahandle);
            }

            // Cached so that lookups of this native status share one wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases this wrapper's native reference.
        /// </summary>
        ~SessionStatus()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_release(handle));
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Each read makes a fresh native call; the wrapper caches no value.
        /// </summary>
        public float ReadyForCreateProgress {
            get {
                float outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_get_ready_for_create_progress(handle, out outval));

                return outval;
            }
        }
        public float RecommendedForCreateProgress {
            get {
                float outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_get_recommended_for_create_progress(handle, out outval));

                return outval;
            }
        }
        /// <summary>
        /// The create and locate hashes are passed through unchanged from the native layer.
        /// </summary>
        public int SessionCreateHash {
            get {
                int outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_get_session_create_hash(handle, out outval));

                return outval;
            }
        }
        public int SessionLocateHash {
            get {
                int outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_get_session_locate_hash(handle, out outval));

                return outval;
            }
        }
        public SessionUserFeedback UserFeedback {
            get {
                SessionUserFeedback outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_status_get_user_feedback(handle, out outval));

                return outval;
            }
        }

        /// <summary>
        /// The handle value is used as the cache key.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SessionStatus GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SessionStatus GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only on a cache miss.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SessionStatus(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // A zero handle is refused.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // Handle 0x7000 becomes cookie 28672.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Cookie 28672 becomes handle 0x7000 again.
            return new IntPtr((long)cookie);
        }
    }
}
