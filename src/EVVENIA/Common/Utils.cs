namespace EVVENIA.Common {
    public class Utils {
        /// <summary>
        /// The current request's client address.
        /// </summary>
        public static string GetClientIP() {
            return System.Web.HttpContext.Current.Request.UserHostAddress;
        }
    }
}
