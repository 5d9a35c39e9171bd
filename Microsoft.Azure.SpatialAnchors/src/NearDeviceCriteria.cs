using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Managed wrapper over a native near-device criteria object; the wrapper holds one native
    /// reference and is cached by its handle.
    /// </summary>
    public class NearDeviceCriteria : ICachedObject
    {
        internal nint handle;
        protected NearDeviceCriteria(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_near_device_criteria_addref(ahandle);
            }

            // Caching makes later lookups of this handle return the same wrapper, so the native
            // reference is released only once.
            ProjectedObjectCache.Add(this);
        }
        /// <summary>
        /// Creates a new native object whose reference is handed over by the create call.
        /// </summary>
        public NearDeviceCriteria()
        {
            status s = NativeLibrary.ssc_near_device_criteria_create(out handle);
            // A failed create throws here, before the wrapper reaches the cache.
            NativeLibraryHelpers.CheckStatus(handle, s);

            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases this wrapper's single native reference and then zeroes the handle.
        /// </summary>
        ~NearDeviceCriteria()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_device_criteria_release(handle));
            handle = IntPtr.Zero;
        }

        public float DistanceInMeters {
            get {
                float outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_device_criteria_get_distance_in_meters(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_device_criteria_set_distance_in_meters(handle, value));
            }
        }
        public int MaxResultCount {
            get {
                int outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_device_criteria_get_max_result_count(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_device_criteria_set_max_result_count(handle, value));
            }
        }

        /// <summary>
        /// The cookie equals the handle value, so one native object maps to one cache entry.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static NearDeviceCriteria GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static NearDeviceCriteria GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only when the cookie is not cached yet.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new NearDeviceCriteria(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // Zero is rejected because it cannot identify a native object in the cache.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // The cast keeps the full pointer value; handle 0x2000 gives cookie 8192.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Reverses the conversion, so cookie 8192 gives handle 0x2000.
            return new IntPtr((long)cookie);
        }
    }
}
