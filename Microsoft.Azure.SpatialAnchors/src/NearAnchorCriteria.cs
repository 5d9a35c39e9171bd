using System;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Managed wrapper over a native near-anchor criteria object; the wrapper holds one native
    /// reference and registers itself in the projected object cache keyed by its handle.
    /// </summary>
    public class NearAnchorCriteria : ICachedObject
    {
        internal nint handle;
        protected NearAnchorCriteria(nint ahandle, bool transfer)
        {
            this.handle = ahandle;

            // In most cases we will receive transfer (== true) to indicate the that native layer isn't going to release
            // on its behalf. In a small number of cases, we don't know whether to expect or not (e.g. we just created
            // the object, and aren't sure whether the native call created it or just retained an internal object). In
            // cases like that we have transfer false, and addref to make sure the handle doesn't go away.
            if (!transfer)
            {
                NativeLibrary.ssc_near_anchor_criteria_addref(ahandle);
            }

            // Registering here lets later lookups of the same handle return this wrapper instead
            // of creating a second one that would also release the handle.
            ProjectedObjectCache.Add(this);
        }
        /// <summary>
        /// Creates a fresh native object; the create call hands over its reference, so no addref is
        /// needed.
        /// </summary>
        public NearAnchorCriteria()
        {
            status s = NativeLibrary.ssc_near_anchor_criteria_create(out handle);
            // Checks the status before caching, so a failed create throws and never registers a
            // wrapper.
            NativeLibraryHelpers.CheckStatus(handle, s);

            ProjectedObjectCache.Add(this);
        }

        /// <summary>
        /// Drops the one native reference this wrapper owns; the handle is zeroed afterwards so the
        /// wrapper cannot reach the released object.
        /// </summary>
        ~NearAnchorCriteria()
        {
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_release(handle));
            handle = IntPtr.Zero;
        }

        public CloudSpatialAnchor SourceAnchor {
            get {
                nint outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_get_source_anchor(handle, out outval));

                // A zero handle means no source anchor is set and maps to null; otherwise the
                // returned reference is adopted with transfer true.
                return (outval != IntPtr.Zero) ? CloudSpatialAnchor.GetOrCreateInstance(outval, true) : null;
            }
            set {
                // Assigning null passes a zero handle to clear the source anchor on the native
                // side.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_set_source_anchor(handle, value != null ? value.handle : IntPtr.Zero));
            }
        }
        public float DistanceInMeters {
            get {
                float outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_get_distance_in_meters(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_set_distance_in_meters(handle, value));
            }
        }
        public int MaxResultCount {
            get {
                int outval;

                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_get_max_result_count(handle, out outval));

                return outval;
            }
            set {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_near_anchor_criteria_set_max_result_count(handle, value));
            }
        }

        /// <summary>
        /// The cookie is the handle value itself, so equal handles always map to the same cache
        /// entry.
        /// </summary>
        ulong ICachedObject.Cookie => ConvertHandleToCookie(handle);

        internal static NearAnchorCriteria GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }

        internal static NearAnchorCriteria GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory runs only when no wrapper is cached for the cookie; when it does not
            // run, a transferred reference is not adopted by a new wrapper.
            return ProjectedObjectCache.GetOrCreate(
                cookie,
                (k) => new NearAnchorCriteria(ConvertCookieToHandle(cookie), transfer));
        }

        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // A zero handle cannot serve as a cache key and is rejected with ArgumentException.
            if (handle == IntPtr.Zero)
            {
                throw new ArgumentException("Invalid handle.", nameof(handle));
            }
            // Widening through Int64 keeps every pointer value; for example handle 0x1000 becomes
            // cookie 4096.
            return (ulong)handle.ToInt64();
        }

        protected static IntPtr ConvertCookieToHandle(ulong cookie)
        {
            // Inverse of ConvertHandleToCookie: cookie 4096 turns back into handle 0x1000.
            return new IntPtr((long)cookie);
        }
    }
}
