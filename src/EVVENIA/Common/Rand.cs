/*
 * Builds random strings of ASCII letters and digits, each character drawn uniformly from the
 * 62-character set by one shared Random.
 */
namespace EVVENIA.Common {
    public class Rand {
        private const string chars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        private static readonly System.Random random = new System.Random();
        /// <summary>
        /// n random letters and digits.
        /// </summary>
        public static string Str(int n) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // System.Random is not thread-safe, so every caller draws under this lock; n of 0 or
            // less gives an empty string.
            lock (random) {
                for (int i = 0; i < n; i++) {
                    sb.Append(chars[random.Next(chars.Length)]);
                }
            }
            return sb.ToString();
        }
    }
}
