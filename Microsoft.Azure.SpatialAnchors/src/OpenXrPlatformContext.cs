using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Wraps a native OpenXR platform context; it carries the OpenXR session and instance as raw
    /// 64-bit values.
    /// </summary>
    public class OpenXrPlatformContext : ICachedObject
    {
        internal nint handle;
        protected OpenXrPlatformContext(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_open_xr_platform_context_addref(ahandle);
            }

            // Cached by handle so that one native context maps to one wrapper and is released
            // once.
            ProjectedObjectCache.Add(this);
        }
        /// <summary>
        /// Creates a new native context; its reference comes from the create call.
        /// </summary>
        public OpenXrPlatformContext()
        {
            status s = NativeLibrary.ssc_open_xr_platform_context_create(out handle);
            // Throws on failure before the wrapper is cached.
            NativeLibraryHelpers.CheckStatus(handle, s);

            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases the wrapper's native reference and clears the handle.
        /// </summary>
        ~OpenXrPlatformContext()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_open_xr_platform_context_release(handle));
            handle = IntPtr.Zero;
        }

        /// <summary>
        /// Holds a raw 64-bit OpenXR session value that is passed straight through to the native
        /// context with no conversion.
        /// </summary>
        public ulong session {
            get {
                ulong outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_open_xr_platform_context_get_session(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_open_xr_platform_context_set_session(handle, value));
            }
        }
        /// <summary>
        /// Holds a raw 64-bit OpenXR instance value that is passed through unchanged, like session.
        /// </summary>
        public ulong instance {
            get {
                ulong outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_open_xr_platform_context_get_instance(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_open_xr_platform_context_set_instance(handle, value));
            }
        }

        /// <summary>
        /// The cookie is the handle value, which serves as the cache key.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static OpenXrPlatformContext GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static OpenXrPlatformContext GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory is used only on a cache miss for this cookie.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new OpenXrPlatformContext(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // A zero handle is refused because it names no object.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // Handle 0x4000 maps to cookie 16384.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Cookie 16384 maps back to handle 0x4000.
            return new IntPtr((long)cookie);
        }
    }
}
