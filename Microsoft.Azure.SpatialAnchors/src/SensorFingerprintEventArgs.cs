using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Event data for a sensor fingerprint, carrying a geo position that handlers can read or
    /// replace.
    /// </summary>
    public class SensorFingerprintEventArgs : EventArgs, ICachedObject
    {
        internal nint handle;
        protected SensorFingerprintEventArgs(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_sensor_fingerprint_event_args_addref(ahandle);
            }

            // Caching lets repeated lookups for the same native event share one wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases this wrapper's native reference.
        /// </summary>
        ~SensorFingerprintEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_fingerprint_event_args_release(handle));
            handle = IntPtr.Zero;
        }

        public GeoLocation GeoPosition {
            get {
                nint outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_fingerprint_event_args_get_geo_position(handle, out outval));

                // A zero handle means there is no position and maps to null.
                return (outval != IntPtr.Zero) ? GeoLocation.GetOrCreateInstance(outval, true) : null;
            }
            set {
                // Assigning null passes a zero handle, which clears the position.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_fingerprint_event_args_set_geo_position(handle, value != null ? value.handle : IntPtr.Zero));
            }
        }

        /// <summary>
        /// The cookie is the raw handle value.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SensorFingerprintEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SensorFingerprintEventArgs GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only when the cookie is not in the cache.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SensorFingerprintEventArgs(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // A zero handle is refused as a key.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Reverses the handle-to-cookie cast.
            return new IntPtr((long)cookie);
        }
    }
}
