namespace EVVENIA.Common.Config {
    /// <summary>
    /// Settings read from the site's ~/xml/sys/base.config.
    /// </summary>
    public class SysConfig {
        /// <summary>
        /// The banned words, separated by '|'.
        /// </summary>
        public static string KeyWord {
            get {
                return EVVENIA.Common.Public.readparamConfig("KeyWord");
            }
        }
        /// <summary>
        /// The reserved user names, separated by '|'.
        /// </summary>
        public static string UserName {
            get {
                return EVVENIA.Common.Public.readparamConfig("UserName");
            }
        }
    }
}
