/*
 * Wraps the native arguments of a locate-anchors completion in a System.EventArgs subclass,
 * exposing a cancelled flag and the watcher handle the native object reports. Like the other
 * projected types it holds a native handle with a counted reference, registers itself in
 * ProjectedObjectCache keyed by the handle value, and releases the reference in its finalizer. The
 * Watcher property turns the native watcher handle into a cached CloudSpatialAnchorWatcher through
 * that type's GetOrCreateInstance.
 */
using System;

namespace Microsoft.Azure.SpatialAnchors
{
    public partial class LocateAnchorsCompletedEventArgs : System.EventArgs, ICachedObject 
    {
        internal IntPtr handle;
        protected LocateAnchorsCompletedEventArgs(IntPtr ahandle, bool transfer)
        {
            handle = ahandle;
            // Without transfer an addref is taken so the finalizer's release stays balanced.
            if (!transfer)
            {
                NativeLibrary.ssc_locate_anchors_completed_event_args_addref(ahandle);
            }
            ProjectedObjectCache.Add(this);
        }
        ~LocateAnchorsCompletedEventArgs()
        {
            NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_locate_anchors_completed_event_args_release(handle));
            handle = IntPtr.Zero;
        }
        public bool Cancelled
        {
            get
            {
                bool retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_locate_anchors_completed_event_args_get_cancelled(handle, out retval));
                return retval;
            }
        }
        public CloudSpatialAnchorWatcher Watcher
        {
            get
            {
                IntPtr retval;
                NativeLibraryHelpers.CheckStatus(handle,NativeLibrary.ssc_locate_anchors_completed_event_args_get_watcher(handle, out retval));
                // A zero handle maps to null instead of reaching ConvertHandleToCookie, which
                // would throw; any other handle is wrapped with transfer true, so no addref is
                // made and the watcher's finalizer releases it.
                return (retval != System.IntPtr.Zero) ? CloudSpatialAnchorWatcher.GetOrCreateInstance(retval, true) : null;
            }
        }
        UInt64 ICachedObject.Cookie => ConvertHandleToCookie(handle);
    } //class LocateAnchorsCompletedEventArgs

    public partial class LocateAnchorsCompletedEventArgs : ICachedObject
    {
        internal static LocateAnchorsCompletedEventArgs GetOrCreateInstance(IntPtr handle, bool transfer)
        {
            return GetOrCreateInstance(ConvertHandleToCookie(handle), transfer);
        }
        internal static LocateAnchorsCompletedEventArgs GetOrCreateInstance(UInt64 cookie, bool transfer)
        {
            // transfer is used only by the constructor this lambda calls; the cookie is turned
            // back into the same handle value.
            return ProjectedObjectCache.GetOrCreate(cookie, (UInt64 _) => new LocateAnchorsCompletedEventArgs(ConvertCookieToHandle(cookie), transfer));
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
