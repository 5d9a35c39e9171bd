/*
 * Stores event delegates per projected object, keyed first by the object's cookie and then by
 * event name compared ordinally. A lookup returns null when either key is missing or when the
 * stored delegate is not a T. Clear drops every handler for one object, and ProjectedObjectCache
 * calls it when native code reports that the object was cleaned up. Access goes through a lock on
 * the outer dictionary.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Azure.SpatialAnchors
{
    /// <summary>
    /// Internal cache of event handlers attached to projected objects
    /// </summary>
    internal static class ProjectedObjectEventHandlerCache
    {
        private static readonly IDictionary<ulong, IDictionary<string, Delegate>> tracked = new Dictionary<ulong, IDictionary<string, Delegate>>();
        public static bool IsEmpty => tracked.Count == 0;
        public static T GetEventHandler<T>(ICachedObject instance, string eventName) where T : Delegate
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            if (instance.Cookie == 0) { throw new ArgumentException("The value of Cookie is not valid.", nameof(instance)); }
            if (string.IsNullOrWhiteSpace(eventName)) { throw new ArgumentException("The argument is either null, empty, or whitespace.", nameof(eventName)); }

            lock (tracked)
            {
                if (!tracked.TryGetValue(instance.Cookie, out var dictionary)) { return default(T); }
                if (!dictionary.TryGetValue(eventName, out var handler)) { return default(T); }
                // The as cast gives null rather than throwing when the stored delegate has a
                // different type.
                return handler as T;
            }
        }
        public static void Clear(ICachedObject instance)
        {
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            Clear(instance.Cookie);
        }
        public static void Clear(ulong cookie)
        {
            if (cookie == 0) { throw new ArgumentException($"The cookie is not valid: {cookie}.", nameof(cookie)); }
            lock (tracked)
            {
                tracked.Remove(cookie);
            }
        }
        /// <summary>
        /// Takes no lock and reads and writes tracked directly, so it must run inside
        /// lock(tracked).
        /// </summary>
        private static IDictionary<string, Delegate> GetOrInitializeEvents(ICachedObject instance)
        {
            if (!tracked.TryGetValue(instance.Cookie, out var events))
            {
                events = new Dictionary<string, Delegate>(StringComparer.Ordinal);
                tracked[instance.Cookie] = events;
            }
            return events;
        }
    }
}
