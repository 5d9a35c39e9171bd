/*
 * Managed wrapper for a native geographic location whose latitude, longitude, altitude and error
 * values live only on the native side: every getter and setter is a direct native call whose
 * status goes to CheckStatus. An instance is made either fresh through the native create call or
 * around an existing handle through GetOrCreateInstance, which keys ProjectedObjectCache by the
 * handle's numeric value. Both constructors register the wrapper in that cache, and the finalizer
 * releases the native reference.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    public partial class GeoLocation : ICachedObject 
    {
        internal IntPtr handle;
        /// <summary>
        /// transfer true adopts the caller's reference; false takes a new one with addref, so the
        /// one release in the finalizer balances the count in both cases.
        /// </summary>
        protected GeoLocation(IntPtr ahandle, bool transfer)
        {
            handle = ahandle;
            if (!transfer)
            {
                NativeLibrary.ssc_geo_location_addref(ahandle);
            }
            ProjectedObjectCache.Add(this);
        }
        public GeoLocation()
        {
            // The out argument writes straight into the handle field; the reference from create
            // belongs to this wrapper, so no addref follows.
            status resultStatus = NativeLibrary.ssc_geo_location_create(out handle);
            NativeLibraryHelpers.CheckStatus(handle, resultStatus);
            ProjectedObjectCache.Add(this);
        }
        ~GeoLocation()
        {
            NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_release(handle));
            handle = IntPtr.Zero;
        }
        /// <summary>
        /// No value is kept in managed fields, so each get returns what the native object holds at
        /// that moment and a set is seen by the next get.
        /// </summary>
        public double Latitude
        {
            get
            {
                double retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_get_latitude(handle, out retval));
                return retval;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_set_latitude(handle, value));
            }
        }
        public double Longitude
        {
            get
            {
                double retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_get_longitude(handle, out retval));
                return retval;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_set_longitude(handle, value));
            }
        }
        public float HorizontalError
        {
            get
            {
                float retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_get_horizontal_error(handle, out retval));
                return retval;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_set_horizontal_error(handle, value));
            }
        }
        /// <summary>
        /// Altitude and both error values are float, while latitude and longitude are double.
        /// </summary>
        public float Altitude
        {
            get
            {
                float retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_get_altitude(handle, out retval));
                return retval;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_set_altitude(handle, value));
            }
        }
        public float VerticalError
        {
            get
            {
                float retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_get_vertical_error(handle, out retval));
                return retval;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_geo_location_set_vertical_error(handle, value));
            }
        }
        /// <summary>
        /// The cookie is recomputed from the handle on each access, so once the finalizer zeroes
        /// the handle this access throws.
        /// </summary>
        UInt64 ICachedObject.Cookie => ConvertHandleToCookie(handle);
    } //class GeoLocation

    public partial class GeoLocation : ICachedObject
    {
        internal static GeoLocation GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }
        internal static GeoLocation GetOrCreateInstance(UInt64 cookie, bool transfer)
        {
            return ProjectedObjectCache.GetOrCreate(cookie, (UInt64 _) => new GeoLocation(ConvertCookieToHandle(cookie), transfer));
        }

        /// <summary>
        /// Zero is rejected; any other pointer becomes its unsigned value, for example handle
        /// 0x1000 gives cookie 4096.
        /// </summary>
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
            // Casting through Int64 keeps the bits, so converting a handle to a cookie and back
            // returns the same handle.
            return new System.IntPtr((Int64)cookie);
        }
    }
}
