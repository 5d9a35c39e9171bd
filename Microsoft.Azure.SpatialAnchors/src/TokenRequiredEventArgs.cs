using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Event data raised when the session needs a token; a handler sets an access or authentication
    /// token here.
    /// </summary>
    public class TokenRequiredEventArgs : EventArgs, ICachedObject
    {
        internal nint handle;
        protected TokenRequiredEventArgs(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_token_required_event_args_addref(ahandle);
            }

            // Cached so that one native event maps to one wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases this wrapper's single native reference.
        /// </summary>
        ~TokenRequiredEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_release(handle));
            handle = IntPtr.Zero;
        }

        public string AccessToken {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_get_access_token(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_set_access_token(handle, value));
            }
        }
        public string AuthenticationToken {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_get_authentication_token(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_set_authentication_token(handle, value));
            }
        }

        /// <summary>
        /// Returns a deferral that the handler can hold while it fetches a token asynchronously;
        /// returns null if the native layer gives none.
        /// </summary>
        public CloudSpatialAnchorSessionDeferral GetDeferral()
        {
            nint outval;

            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_token_required_event_args_get_deferral(handle, out outval));

            return (outval != IntPtr.Zero) ? CloudSpatialAnchorSessionDeferral.GetOrCreateInstance(outval, true) : null;
        }

        /// <summary>
        /// The handle value serves as the cache key.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static TokenRequiredEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static TokenRequiredEventArgs GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only on a cache miss.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new TokenRequiredEventArgs(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // A zero handle is rejected.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Converts the cookie back into the native pointer.
            return new IntPtr((long)cookie);
        }
    }
}
