// Replaces the maker's CommonService library (CommonService.Cache): an in-memory cache keyed by name and keys.
using System;
using System.Runtime.Caching;

namespace CommonService.Cache
{
    public static class CacheProc
    {
        private static string Key(string name, string[] keys)
        {
            return name + "|" + string.Join("|", keys);
        }

        public static T GetCache<T>(string name, string[] keys)
        {
            return MemoryCache.Default.Get(Key(name, keys)) is T value ? value : default(T);
        }

        /// <summary>
        /// Keeps obj for time minutes.
        /// </summary>
        public static void AddCache(string name, int time, object obj, string[] keys)
        {
            MemoryCache.Default.Set(Key(name, keys), obj, DateTimeOffset.Now.AddMinutes(time));
        }
    }
}
