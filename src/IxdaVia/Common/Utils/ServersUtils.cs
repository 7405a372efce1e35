using System;
using System.Web;

namespace IxdaVia.Common.Utils
{
    public class ServersUtils
    {
        /// <summary>
        /// The current request's query-string value, empty when absent.
        /// </summary>
        public static string GetQueryString(string name)
        {
            string _underValue = HttpContext.Current.Request.QueryString[name];
            return _underValue == null ? string.Empty : _underValue;
        }
    }
}
