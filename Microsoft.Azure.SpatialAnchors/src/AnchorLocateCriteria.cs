using AOT;
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Object to specify how to locate anchors in a session.Enables more control over
    /// the locating process including when to bypass cache, and whether to start from
    /// the location of another anchor.
    /// </summary>
    public class AnchorLocateCriteria : ICachedObject
    {
        /// <summary>
        /// The cookie that keys both object caches is derived from this handle.
        /// </summary>
        internal IntPtr handle;
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="ahandle">The native handle.</param>
        /// <param name="transfer">If `true`, transfers the ownership.</param>
        protected AnchorLocateCriteria(IntPtr ahandle, bool transfer)
        {
            // When transfer is false, a reference is added so the finalizer's release stays
            // balanced. Registering with the cache lets handles returned from native code map back
            // to this wrapper.
            handle = ahandle;
            if (!transfer) { NativeLibrary.ssc_anchor_locate_criteria_addref(ahandle); }
            ProjectedObjectCache.Add(this);
        }
        /// <summary>
        /// ctor
        /// </summary>
        public AnchorLocateCriteria()
        {
            // The created handle already carries the reference this wrapper owns, so no addref
            // follows. The status is checked before the handle is stored.
            var error = NativeLibrary.ssc_anchor_locate_criteria_create(out var ahandle);
            NativeLibraryHelpers.CheckStatus(ahandle, error);
            handle = ahandle;
            ProjectedObjectCache.Add(this);
        }
        /// <summary>
        /// dtor
        /// </summary>
        ~AnchorLocateCriteria()
        {
            // Releases the reference this wrapper holds.
            NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_release(handle));
            handle = IntPtr.Zero;
        }
        /// <summary>
        /// Specifies whether to bypass cache lookup.
        /// When set to true, the cache (if enabled) will not be queried. This is useful if you need the active, most recently updated data.
        /// </summary>
        public bool BypassCache
        {
            get
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_bypass_cache(handle, out var value));
                return value;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_bypass_cache(handle, value));
            }
        }
        /// <summary>
        /// The requested categories
        /// </summary>
        public AnchorDataCategory RequestedCategories
        {
            get
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_requested_categories(handle, out var value));
                return value;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_requested_categories(handle, value));
            }
        }
        /// <summary>
        /// Specifies whether to start search at the location(s) of given anchors (if any).
        /// </summary>
        public LocateStrategy Strategy
        {
            get
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_strategy(handle, out var value));
                return value;
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_strategy(handle, value));
            }
        }
        /// <summary>
        /// The IDs of anchors to locate (or an empty list to ignore ID-based queries for this session).
        /// </summary>
        public string[] Identifiers
        {
            get
            {
                // The identifiers arrive as one NUL-separated buffer, which IntPtrToStringArray
                // decodes and frees.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_identifiers(handle, out var result, out var result_length));
                return NativeLibraryHelpers.IntPtrToStringArray(result, result_length);
            }
            set
            {
                // A null array is sent with a count of zero, the same as an empty array.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_identifiers(handle, value, value == null ? 0 : value.Length));
            }
        }
        /// <summary>
        /// Optional criteria for locating anchors near a given anchor.
        /// </summary>
        public NearAnchorCriteria NearAnchor
        {
            get
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_near_anchor(handle, out var result));
                // A zero handle means no criteria are set. The returned reference is handed over
                // (transfer true), and a wrapper still alive in the cache is reused.
                return result == IntPtr.Zero ? null : NearAnchorCriteria.GetOrCreateInstance(result, true);
            }
            set
            {
                // A null value is sent as a zero handle.
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_near_anchor(handle, value == null ? (IntPtr)0 : value.handle));
            }
        }
        /// <summary>
        /// Optional criteria for locating anchors near a target device
        /// </summary>
        public NearDeviceCriteria NearDevice
        {
            get
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_get_near_device(handle, out var result));
                return result == IntPtr.Zero ? null : NearDeviceCriteria.GetOrCreateInstance(result, true);
            }
            set
            {
                NativeLibraryHelpers.CheckStatus(handle, NativeLibrary.ssc_anchor_locate_criteria_set_near_device(handle, value == null ? IntPtr.Zero : value.handle));
            }
        }

        ulong ICachedObject.Cookie => AnchorLocateCriteria.ConvertHandleToCookie(handle);

        internal static AnchorLocateCriteria GetOrCreateInstance(IntPtr handle, bool transfer) => GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        internal static AnchorLocateCriteria GetOrCreateInstance(ulong cookie, bool transfer)
        {
            // The factory ignores its argument and uses the outer cookie, which holds the same
            // value.
            return ProjectedObjectCache.GetOrCreate<AnchorLocateCriteria>(cookie, _ => new AnchorLocateCriteria(ConvertCookieToHandle(cookie), transfer));           
        }

        // Convert an IntPtr handle to and from a ulong cookie
        // Designed to avoid security exceptions thrown when running in a sandboxed environment
        protected static ulong ConvertHandleToCookie(IntPtr handle)
        {
            // Zero is rejected because the caches treat a zero cookie as invalid.
            if (handle == IntPtr.Zero) { throw new ArgumentException("Invalid handle.", nameof(handle)); };
            // The round trip through ConvertCookieToHandle restores the same pointer; for example,
            // handle 0x1000 becomes cookie 4096 and converts back to 0x1000.
            return (ulong)handle.ToInt64();
        }
        protected static IntPtr ConvertCookieToHandle(ulong cookie) => new IntPtr((long)cookie);
    }
}
