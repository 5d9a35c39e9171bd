/*
 * Wraps a native session configuration handle and exposes five string settings, each read and
 * written through its own native getter and setter. There is no public constructor, so a wrapper
 * exists only by way of GetOrCreateInstance, which keys a shared cache by the handle's numeric
 * value. Property writes go straight to the native object; the managed side stores nothing but the
 * handle.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    public class SessionConfiguration : ICachedObject
    {
        internal nint handle;
        /// <summary>
        /// When transfer is false an extra native reference is taken, so the finalizer's release
        /// does not drop a reference the caller still holds.
        /// </summary>
        protected SessionConfiguration(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_session_configuration_addref(ahandle);
            }

            // Adding the wrapper to the cache here makes later lookups for this handle find it.
            ProjectedObjectCache.Add(this);
        }

        ~SessionConfiguration()
        {
            // Releases this wrapper's reference and zeroes the field afterwards.
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_release(handle));
            handle = IntPtr.Zero;
        }

        public string AccountDomain {
            get {
                string outval;

                // The string arrives through the out parameter and is returned after the status
                // check; no copy is kept in a managed field.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_get_account_domain(handle, out outval));

                return outval;
            }
            set {
                // value goes to native unchanged, null included, so any check on it happens on the
                // native side.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_set_account_domain(handle, value));
            }
        }
        public string AccountId {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_get_account_id(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_set_account_id(handle, value));
            }
        }
        public string AuthenticationToken {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_get_authentication_token(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_set_authentication_token(handle, value));
            }
        }
        public string AccountKey {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_get_account_key(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_set_account_key(handle, value));
            }
        }
        public string AccessToken {
            get {
                string outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_get_access_token(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_session_configuration_set_access_token(handle, value));
            }
        }

        /// <summary>
        /// Computed from the handle on every read, so once the finalizer has zeroed it this would
        /// throw ArgumentException.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SessionConfiguration GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SessionConfiguration GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory rebuilds the handle from the cookie and passes transfer on to the
            // constructor.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SessionConfiguration(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // Zero is refused so that no cookie of 0 ever enters the cache.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // The pointer's bits become the key; handle 0x2000 gives cookie 8192.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Turns cookie 8192 back into handle 0x2000, the inverse of ConvertHandleToCookie.
            return new IntPtr((long)cookie);
        }
    }
}
