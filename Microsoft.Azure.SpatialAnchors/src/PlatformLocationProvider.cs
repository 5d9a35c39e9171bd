/*
 * Wraps a native location provider handle so managed code can start and stop it, read its sensor
 * settings and status values, and ask for a location estimate. Each property and method passes the
 * stored handle to one native call and hands the returned status to CheckStatus. Instances come
 * either from the public constructor, which creates a new native object, or from
 * GetOrCreateInstance, which looks up a shared cache by a cookie equal to the handle's numeric
 * value. The finalizer releases the native reference the wrapper holds.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    public class PlatformLocationProvider : ICachedObject
    {
        internal nint handle;
        /// <summary>
        /// Reached through the cache factory in GetOrCreateInstance; when transfer is false the
        /// handle gets an extra native reference, which the release in the finalizer later
        /// balances.
        /// </summary>
        protected PlatformLocationProvider(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_platform_location_provider_addref(ahandle);
            }

            // Registering here lets later lookups for the same handle find this wrapper.
            ProjectedObjectCache.Add(this);
        }
        public PlatformLocationProvider()
        {
            // The create call fills handle through the out parameter before the status check, so
            // CheckStatus receives the new handle.
            status s = NativeLibrary.ssc_platform_location_provider_create(out handle);
            NativeLibraryHelpers.CheckStatus(handle, s);

            ProjectedObjectCache.Add(this);
        }

        ~PlatformLocationProvider()
        {
            // Releases the one reference this wrapper owns, then clears the field so this object
            // no longer points at the native handle.
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_release(handle));
            handle = IntPtr.Zero;
        }

        public SensorCapabilities Sensors {
            get {
                nint outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_get_sensors(handle, out outval));

                // A zero handle from native yields null; otherwise transfer is true, so no extra
                // reference is added for the returned object.
                return (outval != IntPtr.Zero) ? SensorCapabilities.GetOrCreateInstance(outval, true) : null;
            }
        }
        public GeoLocationStatusResult GeoLocationStatus {
            get {
                GeoLocationStatusResult outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_get_geo_location_status(handle, out outval));

                return outval;
            }
        }
        public WifiStatusResult WifiStatus {
            get {
                WifiStatusResult outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_get_wifi_status(handle, out outval));

                return outval;
            }
        }
        public BluetoothStatusResult BluetoothStatus {
            get {
                BluetoothStatusResult outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_get_bluetooth_status(handle, out outval));

                return outval;
            }
        }

        public GeoLocation GetLocationEstimate()
        {
            nint outval;

            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_get_location_estimate(handle, out outval));

            // Same rule as Sensors: a zero out handle gives null, any other is wrapped through the
            // cache with transfer true.
            return (outval != IntPtr.Zero) ? GeoLocation.GetOrCreateInstance(outval, true) : null;
        }

        public void Start()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_start(handle));
        }

        public void Stop()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_platform_location_provider_stop(handle));
        }

        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static PlatformLocationProvider GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static PlatformLocationProvider GetOrCreateInstance(ulong cookie, bool transfer)
        {
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new PlatformLocationProvider(ConvertCookieToHandle(cookie), transfer));
        }

        /// <summary>
        /// Zero is rejected with ArgumentException, so a cookie is never 0; otherwise the pointer's
        /// value becomes the key, e.g. handle 0x1000 gives cookie 4096.
        /// </summary>
        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Reverses ConvertHandleToCookie: cookie 4096 becomes handle 0x1000 again, so the
            // factory gets the same handle it was looked up by.
            return new IntPtr((long)cookie);
        }
    }
}
