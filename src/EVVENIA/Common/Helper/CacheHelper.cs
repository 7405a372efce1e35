namespace EVVENIA.Common.Helper {
    /// <summary>
    /// The site's ASP.NET cache (HttpRuntime.Cache) behind one shared instance. Each Add gives
    /// false, and changes nothing, when the key is already cached.
    /// </summary>
    public class CacheHelper {
        private static readonly CacheHelper instance = new CacheHelper();
        public static CacheHelper GetInstance() {
            return instance;
        }
        public object this[string key] {
            get {
                return System.Web.HttpRuntime.Cache[key];
            }
        }
        public bool Add(string key, object obj) {
            return Add(key, obj, System.Web.Caching.Cache.NoAbsoluteExpiration);
        }
        public bool Add(string key, object obj, int secondTime) {
            return Add(key, obj, System.DateTime.Now.AddSeconds(secondTime));
        }
        /// <summary>
        /// typeSpan is span's unit: 1 seconds, 2 minutes, 3 hours, 4 days. Any other unit adds
        /// nothing.
        /// </summary>
        public bool Add(string key, object obj, int typeSpan, int span) {
            switch (typeSpan) {
                case 1:
                    return Add(key, obj, System.DateTime.Now.AddSeconds(span));
                case 2:
                    return Add(key, obj, System.DateTime.Now.AddMinutes(span));
                case 3:
                    return Add(key, obj, System.DateTime.Now.AddHours(span));
                case 4:
                    return Add(key, obj, System.DateTime.Now.AddDays(span));
                default:
                    return false;
            }
        }
        private bool Add(string key, object obj, System.DateTime expiry) {
            // Cache.Add leaves an entry already under the key in place and returns it.
            return System.Web.HttpRuntime.Cache.Add(key, obj, null, expiry, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null) == null;
        }
        public void Update(string key, object obj) {
            System.Web.HttpRuntime.Cache.Insert(key, obj);
        }
        public string GetDetail(string key) {
            object obj = this[key];
            return obj == null ? string.Empty : obj.ToString();
        }
        public bool HasKey(string key) {
            return this[key] != null;
        }
        public void Remove(string key) {
            System.Web.HttpRuntime.Cache.Remove(key);
        }
        public int Length {
            get {
                return System.Web.HttpRuntime.Cache.Count;
            }
        }
    }
}
