/*
 * Keeps one process-wide map from a cookie (a native handle widened to ulong) to a weak reference
 * to the managed wrapper for that handle. One native object therefore resolves to a single live
 * wrapper, and the map does not keep that wrapper alive. Wrappers register themselves in their
 * constructors and are looked up through GetOrCreate. The native library calls the registered
 * cleanup handler to drop a cookie's entry and its event handlers. Every read and write of the map
 * happens under a lock on it.
 */
using AOT;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Internal instance used to track and centralize all projected objects in SDK   
    /// </summary>
    internal static class ProjectedObjectCache
    {
        private static readonly Dictionary<ulong, WeakReference<ICachedObject>> tracked;

        /// <summary>
        /// Registers the cleanup callback once per process. The delegate is stored in a static
        /// field first, so the garbage collector cannot reclaim it while native code holds its
        /// function pointer.
        /// </summary>
        static ProjectedObjectCache()
        {
            tracked = new Dictionary<ulong, WeakReference<ICachedObject>>();
            projectedObjectCleanupHandlerDelegate = ProjectedObjectCleanupHandler;
            NativeLibraryHelpers.CheckStatus(NativeLibrary.ssc_set_projected_object_cleanup(projectedObjectCleanupHandlerDelegate));
        }

        public static bool IsEmpty => tracked.Count == 0;
        public static void Add(ICachedObject instance)
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            if (instance.Cookie == 0) { throw new ArgumentException("The value of Cookie is not valid.", nameof(instance)); }
            lock (tracked)
            {
                // If an entry already exists and its target is still alive, the new instance is
                // not stored and the earlier wrapper stays the one that is found.
                if (!tracked.TryGetValue(instance.Cookie, out var entry))
                {
                    tracked[instance.Cookie] = new WeakReference<ICachedObject>(instance);
                }
                else
                {
                    if (!entry.TryGetTarget(out var target))
                    {
                        entry.SetTarget(instance);
                    }
                }
            }
        }
        /// <summary>
        /// The factory runs inside the lock. A wrapper constructor that calls Add re-enters the
        /// same lock on the same thread, which Monitor-based lock allows. GetOrCreate then
        /// overwrites that entry with a reference to the same instance.
        /// </summary>
        public static T GetOrCreate<T>(ulong cookie, Func<ulong, T> createFactory) where T : class, ICachedObject
        {
            if (cookie == 0) { throw new ArgumentException($"The cookie is not valid: {cookie}.", nameof(cookie)); }
            ICachedObject instance;
            lock (tracked)
            {
                if (tracked.TryGetValue(cookie, out var entry))
                {
                    if (!entry.TryGetTarget(out instance))
                    {
                        instance = createFactory(cookie);
                        tracked[cookie].SetTarget(instance);
                    }
                }
                else
                {
                    instance = createFactory(cookie);
                    tracked[cookie] = new WeakReference<ICachedObject>(instance);
                }
            }
            // If the cookie already maps to a wrapper of another type, this cast throws
            // InvalidCastException.
            return (T)instance;
        }
        public static void Remove(ICachedObject instance)
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            Remove(instance.Cookie);
        }
        public static void Remove(ulong cookie)
        {
            if (cookie == 0) { throw new ArgumentException($"The cookie is not valid: {cookie}.", nameof(cookie)); }
            lock (tracked)
            {
                // Removing a cookie that is not tracked does nothing.
                tracked.Remove(cookie);
            }
        }

        // Transitively called by the native framework
        [MonoPInvokeCallback(typeof(ProjectedObjectCleanupNative))]
        private static void ProjectedObjectCleanupHandler(ulong cookie)
        {
            // The object's event handlers are dropped together with its cache entry, so a reused
            // handle value starts with none.
            Remove(cookie);
            ProjectedObjectEventHandlerCache.Clear(cookie);
        }

        private static readonly ProjectedObjectCleanupNative projectedObjectCleanupHandlerDelegate;
    }
}
