using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Wraps native sensor capability flags and the list of known beacon proximity UUIDs; instances
    /// come only from handles.
    /// </summary>
    public class SensorCapabilities : ICachedObject
    {
        internal nint handle;
        protected SensorCapabilities(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_sensor_capabilities_addref(ahandle);
            }

            // Cached so that the same native object always yields the same wrapper.
            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Releases the one native reference this wrapper holds.
        /// </summary>
        ~SensorCapabilities()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_release(handle));
            handle = IntPtr.Zero;
        }

        public bool GeoLocationEnabled {
            get {
                bool outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_get_geo_location_enabled(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_set_geo_location_enabled(handle, value));
            }
        }
        public bool WifiEnabled {
            get {
                bool outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_get_wifi_enabled(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_set_wifi_enabled(handle, value));
            }
        }
        public bool BluetoothEnabled {
            get {
                bool outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_get_bluetooth_enabled(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_set_bluetooth_enabled(handle, value));
            }
        }
        public string[] KnownBeaconProximityUuids {
            get {
                nint outval;
                int outcount;

                // The native call returns a pointer and a count; both are needed to build the
                // managed array.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_get_known_beacon_proximity_uuids(handle, out outval, out outcount));

                // The pointer and count are turned into a managed string array by the helper.
                return NativeLibraryHelpers.IntPtrToStringArray(outval, outcount);
            }
            set {
                // A null array is sent with a count of 0; a three-item array is sent with a count
                // of 3.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_sensor_capabilities_set_known_beacon_proximity_uuids(handle, value, value != null ? value.Length : 0));
            }
        }

        /// <summary>
        /// The handle value doubles as the cache key.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static SensorCapabilities GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static SensorCapabilities GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory is invoked only on a cache miss.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new SensorCapabilities(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                // Zero is rejected because it cannot identify a native object.
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // Handle 0x5000 becomes cookie 20480.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Cookie 20480 turns back into handle 0x5000.
            return new IntPtr((long)cookie);
        }
    }
}
