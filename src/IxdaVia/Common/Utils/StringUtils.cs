using System;

namespace IxdaVia.Common.Utils
{
    public class StringUtils
    {
        /// <summary>
        /// type 1 reads value as a whole number, giving defaultValue when value is null or not a
        /// whole number. Any other type gives value back as it is.
        /// </summary>
        public static object SafeRequest(object value, int type, int defaultValue)
        {
            if (type != 1)
            {
                return value;
            }
            int _underValue;
            if (value == null || !int.TryParse(value.ToString(), out _underValue))
            {
                return defaultValue;
            }
            return _underValue;
        }
    }
}
