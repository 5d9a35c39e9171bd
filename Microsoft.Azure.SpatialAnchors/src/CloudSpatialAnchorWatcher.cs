/*
 * Wraps a native watcher handle in a managed object whose lifetime follows the native reference
 * count: construction adopts or adds a reference, and the finalizer releases it. Wrappers register
 * in ProjectedObjectCache under a cookie equal to the handle's numeric value, and
 * GetOrCreateInstance resolves handles through that cookie. Identifier and Stop forward straight
 * to native calls and pass each status, with the handle, to CheckStatus.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    public partial class CloudSpatialAnchorWatcher : ICachedObject 
    {
        internal IntPtr handle;
        /// <summary>
        /// When transfer is true the caller's reference is adopted as is; when false an addref is
        /// taken, so the single release in the finalizer leaves the native count balanced either
        /// way.
        /// </summary>
        protected CloudSpatialAnchorWatcher(IntPtr ahandle, bool transfer)
        {
            handle = ahandle;
            if (!transfer)
            {
                NativeLibrary.ssc_cloud_spatial_anchor_watcher_addref(ahandle);
            }
            ProjectedObjectCache.Add(this);
        }
        ~CloudSpatialAnchorWatcher()
        {
            NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_cloud_spatial_anchor_watcher_release(handle));
            // With the handle zeroed, any later read of the cookie throws in
            // ConvertHandleToCookie.
            handle = IntPtr.Zero;
        }
        public int Identifier
        {
            get
            {
                int retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_cloud_spatial_anchor_watcher_get_identifier(handle, out retval));
                return retval;
            }
        }
        public void Stop()
        {
            NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_cloud_spatial_anchor_watcher_stop(handle));
        }
        UInt64 ICachedObject.Cookie => ConvertHandleToCookie(handle);
    } //class CloudSpatialAnchorWatcher

    public partial class CloudSpatialAnchorWatcher : ICachedObject
    {
        internal static CloudSpatialAnchorWatcher GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }
        internal static CloudSpatialAnchorWatcher GetOrCreateInstance(UInt64 cookie, bool transfer)
        {
            // The lambda ignores its argument and rebuilds the handle from the captured cookie, so
            // handle 0x2A gives cookie 42 and back to 0x2A.
            return ProjectedObjectCache.GetOrCreate(cookie, (UInt64 _) => new CloudSpatialAnchorWatcher(ConvertCookieToHandle(cookie), transfer));
        }

        protected static UInt64 ConvertHandleToCookie(System.IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new System.ArgumentException("Invalid handle.", "handle");
            }
            return (UInt64)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(UInt64 cookie)
        {
            return new System.IntPtr((Int64)cookie);
        }
    }
}
