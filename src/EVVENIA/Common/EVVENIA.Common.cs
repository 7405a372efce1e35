/*
 * Gathers helpers that a web application calls directly. They send HTML mail over SMTP using
 * appSettings, throttle a session by timestamp, read and rewrite XML configuration files under the
 * site root, append plain-text log files, build HTML select lists from XML files, and forward
 * cache calls to the shared CacheHelper instance. Most static methods resolve paths through
 * HttpContext.Current.Server.MapPath, so they need a current request. The methods share no fields,
 * and their only shared state is on disk, in the session or in that cache instance. LogHelper
 * wraps two named log4net loggers, and its SetConfig overloads load log4net configuration for
 * them.
 */
namespace EVVENIA.Common {
    public class Public {
        /// <summary>
        /// Sends one HTML message to every address in acceptEmails, with every file in AttachPath
        /// attached. Sender, display name, SMTP host and credentials are read from appSettings on
        /// each call. A failure in Send propagates after the finally block has disposed both
        /// objects, so whenever the method returns, it returns true. A null array throws when its
        /// Length is read.
        /// </summary>
        public bool IsSendEmailSuccess(string[] acceptEmails, string subject, string body, string[] AttachPath) {
            string mailFrom = System.Configuration.ConfigurationManager.AppSettings["MailFrom"];
            string displayName = System.Configuration.ConfigurationManager.AppSettings["DisplayName"];
            string smtp = System.Configuration.ConfigurationManager.AppSettings["SmtpServer"];
            string mailUserName = System.Configuration.ConfigurationManager.AppSettings["MailUserName"];
            string passWord = System.Configuration.ConfigurationManager.AppSettings["MailPassWord"];
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
            message.IsBodyHtml = true;
            // The body is encoded as gb2312 rather than the default encoding, so mail clients
            // decode it with that charset.
            message.BodyEncoding = System.Text.Encoding.GetEncoding("gb2312");
            message.From = new System.Net.Mail.MailAddress(mailFrom, displayName);
            // Every address goes into To, so all recipients see each other, and an address that
            // cannot be parsed throws before anything is sent.
            for (int i = 0; i < acceptEmails.Length; i++) {
                message.To.Add(acceptEmails[i]);
            }
            // Each path becomes a file attachment; an empty array sends the message with none.
            for (int i = 0; i < AttachPath.Length; i++) {
                message.Attachments.Add(new System.Net.Mail.Attachment(AttachPath[i]));
            }
            message.Subject = subject;
            message.Body = body;
            var client = new System.Net.Mail.SmtpClient(smtp);
            client.Credentials = new System.Net.NetworkCredential(mailUserName, passWord);
            try {
                client.Send(message);
            }
            finally {
                // Disposing the message closes its attachments' files.
                message.Dispose();
                client.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Follows the same sending path as the overload above, without attachments; keep the two
        /// in step when changing settings keys or encoding.
        /// </summary>
        public bool IsSendEmailSuccess(string[] acceptEmails, string subject, string body) {
            string mailFrom = System.Configuration.ConfigurationManager.AppSettings["MailFrom"];
            string displayName = System.Configuration.ConfigurationManager.AppSettings["DisplayName"];
            string smtp = System.Configuration.ConfigurationManager.AppSettings["SmtpServer"];
            string mailUserName = System.Configuration.ConfigurationManager.AppSettings["MailUserName"];
            string passWord = System.Configuration.ConfigurationManager.AppSettings["MailPassWord"];
            System.Net.Mail.MailMessage message = new System.Net.Mail.MailMessage();
            message.IsBodyHtml = true;
            message.BodyEncoding = System.Text.Encoding.GetEncoding("gb2312");
            message.From = new System.Net.Mail.MailAddress(mailFrom, displayName);
            for (int i = 0; i < acceptEmails.Length; i++) {
                message.To.Add(acceptEmails[i]);
            }
            message.Subject = subject;
            message.Body = body;
            var client = new System.Net.Mail.SmtpClient(smtp);
            client.Credentials = new System.Net.NetworkCredential(mailUserName, passWord);
            try {
                client.Send(message);
            }
            finally {
                message.Dispose();
                client.Dispose();
            }
            return true;
        }
        /// <summary>
        /// Throttles repeated requests per session. It returns false when fewer than Second seconds
        /// have passed since the time stored under RefTime; otherwise it records the current time
        /// and returns true. The first call in a session always stores the time and returns true.
        /// </summary>
        public static bool CheckRefurbish(int Second, System.Web.SessionState.HttpSessionState UserSession) {
            bool allowed = true;
            if (UserSession["RefTime"] != null) {
                System.DateTime lastDateTime = System.Convert.ToDateTime(UserSession["RefTime"]);
                // Now is round-tripped through ToString so it has the same whole-second precision,
                // in the current culture's format, as the stored value.
                System.DateTime newDateTime = System.Convert.ToDateTime(System.DateTime.Now.ToString());
                System.TimeSpan newTimeSpan = newDateTime.Subtract(lastDateTime);
                // For example, with Second 5, a stored 10:00:00 and a current 10:00:03, the span
                // is 3 seconds, so the call is refused and RefTime stays at 10:00:00; refused
                // calls do not restart the window.
                if (newTimeSpan.TotalSeconds < Second) {
                    allowed = false;
                }
                else {
                    UserSession["RefTime"] = System.DateTime.Now.ToString();
                }
            }
            else {
                UserSession["RefTime"] = System.DateTime.Now.ToString();
            }
            return allowed;
        }
        /// <summary>
        /// Any missing table index, row index or column name lands in the catch, which returns the
        /// fixed message string instead of a data value.
        /// </summary>
        public object GetDataObject(int TableIndex, int RowIndex, string ColumnName) {
            try {
                System.Data.DataSet ds = new System.Data.DataSet();
                return ds.Tables[TableIndex].Rows[RowIndex][ColumnName];
            }
            catch {
                return "数据不存在！";
            }
        }
        public string GetDataString(int TableIndex, int RowIndex, string ColumnName) {
            try {
                System.Data.DataSet ds = new System.Data.DataSet();
                return ds.Tables[TableIndex].Rows[RowIndex][ColumnName].ToString();
            }
            catch {
                return "数据不存在！";
            }
        }
        /// <summary>
        /// When the value cannot be found or converted, this returns 999999 rather than throwing;
        /// Convert.ToInt32 of DBNull also throws and ends there.
        /// </summary>
        public int GetDataInt(int TableIndex, int RowIndex, string ColumnName) {
            try {
                System.Data.DataSet ds = new System.Data.DataSet();
                return System.Convert.ToInt32(ds.Tables[TableIndex].Rows[RowIndex][ColumnName]);
            }
            catch {
                return 999999;
            }
        }
        /// <summary>
        /// Maps the strings "1" to "4" to fixed hex colours; any other value, null included, keeps
        /// the white default.
        /// </summary>
        public string GetLightColor(string LightValue) {
            string color = "#ffffff";
            switch (LightValue) {
                case "1":
                    color = "#ff0000";
                    break;
                case "2":
                    color = "#ffcc00";
                    break;
                case "3":
                    color = "#008000";
                    break;
                case "4":
                    color = "#ff9900";
                    break;
            }
            return color;
        }
        /// <summary>
        /// Formats html once per row, passing the first count columns as arguments {0} onward, and
        /// concatenates the results. Only counts 2 to 6 are handled; any other count returns an
        /// empty string. For example, count 2 with html
        /// "&lt;td&gt;{0}&lt;/td&gt;&lt;td&gt;{1}&lt;/td&gt;" and rows (1, a) and (2, b) gives
        /// "&lt;td&gt;1&lt;/td&gt;&lt;td&gt;a&lt;/td&gt;&lt;td&gt;2&lt;/td&gt;&lt;td&gt;b&lt;/td&gt;".
        /// A row with fewer than count columns throws.
        /// </summary>
        public string GetHtmlTable(System.Data.DataTable dt, int count, string html) {
            System.Text.StringBuilder table = new System.Text.StringBuilder();
            switch (count) {
                case 2:
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        table.Append(string.Format(html, dt.Rows[i][0], dt.Rows[i][1]));
                    }
                    break;
                case 3:
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        table.Append(string.Format(html, dt.Rows[i][0], dt.Rows[i][1], dt.Rows[i][2]));
                    }
                    break;
                case 4:
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        table.Append(string.Format(html, dt.Rows[i][0], dt.Rows[i][1], dt.Rows[i][2], dt.Rows[i][3]));
                    }
                    break;
                case 5:
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        table.Append(string.Format(html, dt.Rows[i][0], dt.Rows[i][1], dt.Rows[i][2], dt.Rows[i][3], dt.Rows[i][4]));
                    }
                    break;
                case 6:
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        table.Append(string.Format(html, dt.Rows[i][0], dt.Rows[i][1], dt.Rows[i][2], dt.Rows[i][3], dt.Rows[i][4], dt.Rows[i][5]));
                    }
                    break;
            }
            return table.ToString();
        }
        /// <summary>
        /// This and the cache methods below only forward to the single object returned by
        /// CacheHelper.GetInstance(), so their expiry and return rules are that class's.
        /// </summary>
        public object GetCache(string key) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance()[key];
        }
        public bool SetCache(string key, object obj) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().Add(key, obj);
        }
        public bool SetCache(string key, object obj, int typeSpan, int span) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().Add(key, obj, typeSpan, span);
        }
        public bool SetCache(string key, object obj, int secondTime) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().Add(key, obj, secondTime);
        }
        public void UpdateCache(string key, object obj) {
            EVVENIA.Common.Helper.CacheHelper.GetInstance().Update(key, obj);
        }
        public string GetCacheDetail(string key) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().GetDetail(key);
        }
        public bool HasCacheKey(string key) {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().HasKey(key);
        }
        public void RemoveCache(string key) {
            EVVENIA.Common.Helper.CacheHelper.GetInstance().Remove(key);
        }
        public int Length() {
            return EVVENIA.Common.Helper.CacheHelper.GetInstance().Length;
        }
        public static string HidenLastIp(string Ipaddress) {
            return Ipaddress.Substring(0, Ipaddress.LastIndexOfAny(new char[] { '.', ':' }) + 1) + "*";
        }
        /// <summary>
        /// num picks the action on the site's Web.config: 0 reports its read-only flag, 1 sets the
        /// flag and returns true, 2 clears it and returns false. Any other value throws.
        /// </summary>
        public static bool constReadOnly(int num) {
            bool value = false;
            string path = System.Web.HttpContext.Current.Server.MapPath("~/Web.config");
            System.IO.FileInfo info = new System.IO.FileInfo(path);
            switch (num) {
                case 0:
                    value = info.IsReadOnly;
                    break;
                case 1:
                    info.IsReadOnly = true;
                    value = true;
                    break;
                case 2:
                    info.IsReadOnly = false;
                    value = false;
                    break;
                default:
                    throw new System.Exception("错误参数!");
            }
            return value;
        }
        /// <summary>
        /// Runs the same three actions as the overload above, on the file named by strSource
        /// relative to the site root instead of Web.config.
        /// </summary>
        public static bool constReadOnly(int num, string strSource) {
            bool value = false;
            string path = System.Web.HttpContext.Current.Server.MapPath("~/" + strSource);
            System.IO.FileInfo info = new System.IO.FileInfo(path);
            switch (num) {
                case 0:
                    value = info.IsReadOnly;
                    break;
                case 1:
                    info.IsReadOnly = true;
                    value = true;
                    break;
                case 2:
                    info.IsReadOnly = false;
                    value = false;
                    break;
                default:
                    throw new System.Exception("错误参数!");
            }
            return value;
        }
        /// <summary>
        /// Sets the value attribute of the appSettings add entry whose key equals xmlTargetElement,
        /// saves Web.config at once and returns on the first match. When there is no appSettings
        /// child of the root, or it has no matching add entry, the method throws with the fixed
        /// message.
        /// </summary>
        public static void SaveXmlElementValue(string xmlTargetElement, string xmlText) {
            string error = null;
            string path = System.Web.HttpContext.Current.Server.MapPath("~") + "/Web.config";
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // A null resolver stops Load from fetching external DTDs or entities that the file
            // references.
            document.XmlResolver = null;
            document.Load(path);
            System.Xml.XmlNodeList list = document.DocumentElement.ChildNodes;
            foreach (System.Xml.XmlNode node in list) {
                if (node.Name == "appSettings") {
                    System.Xml.XmlNodeList settings = node.ChildNodes;
                    if (settings.Count > 0) {
                        foreach (System.Xml.XmlNode setting in settings) {
                            if (setting.Name == "add") {
                                // An add entry without a key or value attribute makes this line
                                // throw a NullReferenceException instead of being skipped.
                                if (setting.Attributes["key"].InnerXml == xmlTargetElement) {
                                    setting.Attributes["value"].Value = xmlText;
                                    document.Save(System.Web.HttpContext.Current.Server.MapPath("~/Web.config"));
                                    return;
                                }
                            }
                        }
                        // appSettings has children but none matched the key, so the error below
                        // is set, as for an empty appSettings.
                    }
                    // The break means only the first appSettings element is searched.
                    error = "Web.Config配置文件未配置";
                    break;
                }
                // Every child before appSettings also sets the error, but it only matters when the
                // loop ends without a match, because a match returns before the throw.
                error = "Web.Config配置文件未配置";
            }
            if (error != null) {
                throw new System.Exception(error);
            }
        }
        /// <summary>
        /// Creates or overwrites xml/Content/&lt;Ename&gt;.xml with an rss skeleton: one channel
        /// holding one empty item.
        /// </summary>
        public static void saveClassXML(string Ename) {
            System.IO.StreamWriter sw = null;
            string path = System.Web.HttpContext.Current.Server.MapPath("~/xml/Content/" + Ename + ".xml");
            // The containment check rejects names such as "../x" that would resolve outside
            // xml/Content, and it runs before any directory is created.
            if (!IsInsideFolder(path, System.Web.HttpContext.Current.Server.MapPath("~/xml/Content"))) {
                throw new System.Exception("错误参数!");
            }
            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/xml/Content"))) {
                System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/xml/Content"));
            }
            sw = System.IO.File.CreateText(path);
            // WriteLine already appends Environment.NewLine, so each line ends with "\r" followed
            // by that newline.
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"gb2312\"?>\r");
            sw.WriteLine("<rss version=\"2.0\">\r");
            sw.WriteLine("<channel>\r");
            sw.WriteLine("<item>\r");
            sw.WriteLine("</item>\r");
            sw.WriteLine("</channel>\r");
            sw.WriteLine("</rss>\r");
            sw.Flush();
            sw.Close();
            sw.Dispose();
        }
        /// <summary>
        /// Returns the inner XML of the first element named strTarget anywhere under the root of
        /// xml/sys/base.config, in document order. When no such element exists, reading InnerXml of
        /// the missing first entry throws. The file is reloaded on every call.
        /// </summary>
        public static string readparamConfig(string strTarget) {
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/base.config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList targetElements = rootElement.GetElementsByTagName(strTarget);
            return targetElements[0].InnerXml;
        }
        /// <summary>
        /// Does the same first-match lookup as readparamConfig, against config/im.config.
        /// </summary>
        public static string readIMConfig(string strTarget) {
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/config/im.config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList targetElements = rootElement.GetElementsByTagName(strTarget);
            return targetElements[0].InnerXml;
        }
        /// <summary>
        /// Does the same lookup against a per-channel file named from ChID; for example, ChID 3
        /// reads CH_3.config.
        /// </summary>
        public static string readCHparamConfig(string strTarget, int ChID) {
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/Channel/ChParams/CH_" + ChID.ToString() + ".config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList targetElements = rootElement.GetElementsByTagName(strTarget);
            return targetElements[0].InnerXml;
        }
        /// <summary>
        /// Replaces the inner XML of the first element named strTarget in the file named by
        /// strSource and saves it back to the same path. InnerXml is parsed as markup, so strValue
        /// must be a well-formed fragment; a bare &lt; or &amp; makes the assignment throw.
        /// </summary>
        public static void SaveXmlConfig(string strTarget, string strValue, string strSource) {
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/" + strSource);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList targetElements = rootElement.GetElementsByTagName(strTarget);
            targetElements[0].InnerXml = strValue;
            xmlDoc.Save(xmlPath);
        }
        /// <summary>
        /// A non-empty type selects xml/sys/&lt;type&gt;.config, which is checked to stay inside
        /// xml/sys. A null or empty type falls back to base.config through the one-argument
        /// overload. A type made only of spaces does not count as empty.
        /// </summary>
        public static string readparamConfig(string strTarget, string type) {
            if ((type != null) && (type != string.Empty)) {
                string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/" + type + ".config");
                if (!IsInsideFolder(xmlPath, System.Web.HttpContext.Current.Server.MapPath("~/xml/sys"))) {
                    throw new System.Exception("错误参数!");
                }
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlPath);
                System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
                System.Xml.XmlNodeList targetElements = rootElement.GetElementsByTagName(strTarget);
                return targetElements[0].InnerXml;
            }
            return readparamConfig(strTarget);
        }
        /// <summary>
        /// Both paths are made absolute, which resolves any .. segments, and the folder gets
        /// exactly one trailing separator before the prefix test. Without that separator, a folder
        /// C:\site\xml\sys would accept C:\site\xml\sys2\a.config. The comparison ignores case, as
        /// Windows paths do.
        /// </summary>
        private static bool IsInsideFolder(string path, string folder) {
            string fullPath = System.IO.Path.GetFullPath(path);
            string root = System.IO.Path.GetFullPath(folder).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Appends one record to a monthly file per number under Logs, named
        /// User-&lt;_num&gt;-&lt;year&gt;-&lt;month&gt;- with no extension and no month padding, so
        /// month 5 gives "-5-". The writer is closed in finally even when a write fails.
        /// </summary>
        public static void saveLogFiles(int _num, string UserNum, string Title, string Content) {
            System.IO.StreamWriter sw = null;
            System.DateTime dtNow = System.DateTime.Now;
            string path = dtNow.Year + "-" + dtNow.Month;
            try {
                path = System.Web.HttpContext.Current.Server.MapPath("~/Logs/User-" + _num + "-") + path + "-";
                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/Logs"))) {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Logs"));
                }
                if (!System.IO.File.Exists(path)) {
                    sw = System.IO.File.CreateText(path);
                }
                else {
                    sw = System.IO.File.AppendText(path);
                }
                // Fields are written in title, content, user, time order, and the rule line ends
                // the record so records stay apart in the file.
                sw.WriteLine("title              :" + Title + "\r");
                sw.WriteLine("content            :" + Content);
                sw.WriteLine("usernum&UserName   :" + UserNum + "\r");
                sw.WriteLine("Time               :" + System.DateTime.Now);
                sw.WriteLine("≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡\r");
                sw.Flush();
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Appends one points record for UserID to
        /// Logs/integral/&lt;UserID&gt;,&lt;year&gt;-&lt;month&gt;.log; for example, user 7 in
        /// month 5 writes to "7,&lt;year&gt;-5.log". ~/Logs and then ~/Logs/integral are created
        /// when missing. The IP is taken from Utils.GetClientIP at write time.
        /// </summary>
        public static void SaveInLogs(int UserID, int Point, int Flag, string Content) {
            System.IO.StreamWriter sw = null;
            System.DateTime dtNow = System.DateTime.Now;
            string path = dtNow.Year + "-" + dtNow.Month;
            try {
                path = System.Web.HttpContext.Current.Server.MapPath("~/Logs/integral/" + UserID + "," + path + ".log");
                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/Logs"))) {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Logs"));
                }
                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/Logs/integral"))) {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Logs/integral"));
                }
                if (!System.IO.File.Exists(path)) {
                    sw = System.IO.File.CreateText(path);
                }
                else {
                    sw = System.IO.File.AppendText(path);
                }
                sw.WriteLine("IP :" + EVVENIA.Common.Utils.GetClientIP() + "\r");
                sw.WriteLine("用户ID :" + UserID + "\r");
                sw.WriteLine("积分、金币:" + Point);
                sw.WriteLine("增加还是减少 :" + Flag + "\r");
                sw.WriteLine("Time :" + System.DateTime.Now);
                sw.WriteLine("Content :" + Content);
                sw.WriteLine("≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡\r");
                sw.Flush();
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Appends item, errorContent and a user-and-time line to one public log file per day,
        /// shared by all users.
        /// </summary>
        public static void savePublicLogFiles(string item, string errorContent, string username) {
            System.IO.StreamWriter sw = null;
            System.DateTime dtNow = System.DateTime.Now;
            string path = "";
            try {
                // path is empty here, so the name is "_" followed by the two-digit month and day,
                // for example "_1201.log" for 1 Dec.
                path = System.Web.HttpContext.Current.Server.MapPath("~/Logs/public/" + path + "_" + dtNow.Month.ToString("00") + dtNow.Day.ToString("00") + ".log");
                // Creating ~/Logs/public creates ~/Logs as well.
                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/Logs/public"))) {
                    System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/Logs/public"));
                }
                if (!System.IO.File.Exists(path)) {
                    sw = System.IO.File.CreateText(path);
                }
                else {
                    sw = System.IO.File.AppendText(path);
                }
                // item and errorContent are written as given, each on its own line, before the
                // user-and-time line.
                sw.WriteLine(item);
                sw.WriteLine(errorContent);
                sw.WriteLine("【UserName】" + username + "   【Time】" + System.DateTime.Now);
                sw.WriteLine("≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡≡\r");
                sw.Flush();
            }
            finally {
                if (sw != null) {
                    sw.Close();
                }
            }
        }
        /// <summary>
        /// Builds a select named formName from the XML file at Dir, pairing the i-th stylename with
        /// the i-th stylevalue, so the file needs at least as many stylevalue as stylename
        /// elements. Option text is numbered from 1 and padded to two digits, so the first reads
        /// "01.&amp;nbsp;" and the tenth "10.&amp;nbsp;".
        /// </summary>
        public static string getxmlstylelist(string formName, string Dir) {
            string list = "<select style=\"width:150px;\" class=\"form\" name=\"" + formName + "\" onchange=\"javascript:getValue(this.value);\">\r";
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath(Dir);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList targetTitles = rootElement.GetElementsByTagName("stylename");
            System.Xml.XmlNodeList targetValues = rootElement.GetElementsByTagName("stylevalue");
            for (int i = 0; i < targetTitles.Count; i++) {
                string number = (i + 1).ToString();
                if (number.Length < 2) {
                    number = "0" + number;
                }
                list = list + "<option value=\"" + targetValues[i].InnerXml + "\">" + number + ".&nbsp;" + targetTitles[i].InnerXml + "</option>\r";
            }
            list = list + "</select>\r";
            return list;
        }
        /// <summary>
        /// Builds the channelType select from channelbase.config, pairing channelNumber and
        /// channelName by position. The list is disabled unless Number, trimmed, is "999". The
        /// option whose number equals the untrimmed Number exactly is marked selected.
        /// </summary>
        public static string getModelContentType(string Number) {
            string strdisabled = string.Empty;
            if (Number.Trim() != "999") {
                strdisabled = "disabled=\"disabled\"";
            }
            string list = "<select " + strdisabled + " style=\"width:310px;\" class=\"form\" name=\"channelType\">\r";
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/channel/channelbase.config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList Numbers = rootElement.GetElementsByTagName("channelNumber");
            System.Xml.XmlNodeList Names = rootElement.GetElementsByTagName("channelName");
            for (int i = 0; i < Numbers.Count; i++) {
                if (Number == Numbers[i].InnerXml) {
                    list = list + "<option value=\"" + Numbers[i].InnerXml + "\" selected>" + Names[i].InnerXml + "</option>\r";
                }
                else {
                    list = list + "<option value=\"" + Numbers[i].InnerXml + "\">" + Names[i].InnerXml + "</option>\r";
                }
            }
            list = list + "</select>\r";
            return list;
        }
        /// <summary>
        /// Returns the trimmed channelvalue at the position of the first channelNumber equal to
        /// Number, with both sides trimmed, or an empty string when none matches. For example, a
        /// Number of " 3 " matches a channelNumber of "3".
        /// </summary>
        public static string getModelContentField(string Number) {
            string value = string.Empty;
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/channel/channelbase.config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList Numbers = rootElement.GetElementsByTagName("channelNumber");
            System.Xml.XmlNodeList values = rootElement.GetElementsByTagName("channelvalue");
            for (int i = 0; i < Numbers.Count; i++) {
                if (Number.Trim() == Numbers[i].InnerXml.Trim()) {
                    value = values[i].InnerXml.Trim();
                    break;
                }
            }
            return value;
        }
        /// <summary>
        /// Builds the vType select from value.config, pairing valuetype and valueName by position.
        /// It uses the same "999" enable rule and exact-match selection as getModelContentType.
        /// </summary>
        public static string getValueType(string Number) {
            string strdisabled = string.Empty;
            if (Number.Trim() != "999") {
                strdisabled = "disabled=\"disabled\"";
            }
            string list = "<select " + strdisabled + " style=\"width:280px;\" class=\"form\" name=\"vType\" onchange=\"javascript:getValue(this.value);\">\r";
            string xmlPath = System.Web.HttpContext.Current.Server.MapPath("~/xml/sys/channel/value.config");
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlPath);
            System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
            System.Xml.XmlNodeList Numbers = rootElement.GetElementsByTagName("valuetype");
            System.Xml.XmlNodeList names = rootElement.GetElementsByTagName("valueName");
            string strName = string.Empty;
            for (int i = 0; i < Numbers.Count; i++) {
                // Positions 0 to 8 get a leading zero, so the labels run "01." to "09.", then
                // "10.", "11." and so on.
                if (i < 9) {
                    strName = "0" + (i + 1).ToString() + ".";
                }
                else {
                    strName = (i + 1).ToString() + ".";
                }
                if (Number == Numbers[i].InnerXml) {
                    list = list + "<option value=\"" + Numbers[i].InnerXml + "\" selected>" + strName + names[i].InnerXml + "</option>\r";
                }
                else {
                    list = list + "<option value=\"" + Numbers[i].InnerXml + "\">" + strName + names[i].InnerXml + "</option>\r";
                }
            }
            list = list + "</select>\r";
            return list;
        }
        /// <summary>
        /// Dots in the limit are escaped before * is expanded, so a pattern such as 192.168.1.*
        /// only treats the * as a wildcard. The pattern must match the whole client address.
        /// </summary>
        public static bool ValidateIP(string LimitedIP) {
            // The client address is read before the empty check, so it is looked up even when no
            // limit is set.
            string userIP = EVVENIA.Common.Utils.GetClientIP();
            if ((LimitedIP == null) || (LimitedIP.Trim() == string.Empty)) {
                return true;
            }
            LimitedIP = LimitedIP.Replace(".", "\\.");
            LimitedIP = LimitedIP.Replace("*", "[^\\.]{1,3}");
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^" + LimitedIP + "$", System.Text.RegularExpressions.RegexOptions.Compiled);
            System.Text.RegularExpressions.Match match = regex.Match(userIP);
            // The result is true when the limit is empty or the address does not match, and false
            // when it matches.
            return !match.Success;
        }
        /// <summary>
        /// Returns true when nGroup is empty, or when uGroup equals one of its comma-separated
        /// entries after each entry is trimmed, or, with no comma, when uGroup equals nGroup
        /// itself. For example, nGroup "2, 5" with uGroup "5" gives true. uGroup is never trimmed,
        /// and a null nGroup throws at IndexOf.
        /// </summary>
        public static bool CommgetGroup(string uGroup, string nGroup) {
            bool inGroup = false;
            if (nGroup == string.Empty) {
                inGroup = true;
            }
            else {
                if (nGroup.IndexOf(",") > -1) {
                    string[] str = nGroup.Split(',');
                    // The loop keeps running after a match, which leaves the result unchanged.
                    for (int i = 0; i < str.Length; i++) {
                        if (uGroup == str[i].Trim()) {
                            inGroup = true;
                        }
                    }
                }
                else {
                    if (uGroup == nGroup) {
                        inGroup = true;
                    }
                }
            }
            return inGroup;
        }
        /// <summary>
        /// Each space becomes &amp;nbsp; and each \n becomes &lt;BR /&gt;; a \r before the \n stays
        /// in the text.
        /// </summary>
        public static string ReplaceSpace(string str) {
            str = str.Replace(" ", "&nbsp;");
            str = str.Replace("\n", "<BR />");
            return str;
        }
        /// <summary>
        /// flag true checks key against the KeyWord list from SysConfig, and false against the
        /// UserName list, both split on |. The method returns the first entry contained in key, in
        /// list order; an empty string means none was found. An empty entry, such as one from a
        /// trailing |, is contained in every key, so the search stops there with an empty result.
        /// </summary>
        public static string CheckKey(string key, bool flag) {
            string str = "";
            string Word;
            if (flag) {
                Word = EVVENIA.Common.Config.SysConfig.KeyWord;
            }
            else {
                Word = EVVENIA.Common.Config.SysConfig.UserName;
            }
            string[] words = Word.Split('|');
            for (int i = 0; i < words.Length; i++) {
                try {
                    if (key.Contains(words[i])) {
                        str = words[i];
                        break;
                    }
                }
                catch {
                }
            }
            return str;
        }
        /// <summary>
        /// With flag 1 this returns the text of the child elements named Node under the first item,
        /// empty when there is none. With any other flag it sets or creates that child to Value and
        /// returns the write sentinel.
        /// </summary>
        public static string getXML(string Xmlpath, string Node, string Value, int flag) {
            try {
                string xmlPath = System.Web.HttpContext.Current.Server.MapPath(Xmlpath);
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.XmlResolver = null;
                // A read of a missing file returns empty without creating the file. A write first
                // saves a skeleton of rss holding one empty item, so the load below has an item to
                // update.
                if (!System.IO.File.Exists(xmlPath)) {
                    if (flag == 1) {
                        return string.Empty;
                    }
                    System.Xml.XmlDeclaration xmldecl;
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                    System.Xml.XmlElement root = xmlDoc.CreateElement("rss");
                    System.Xml.XmlElement item = xmlDoc.CreateElement("item");
                    root.AppendChild(item);
                    // The declaration is appended before the root so that it is the document's
                    // first node.
                    xmlDoc.AppendChild(xmldecl);
                    xmlDoc.AppendChild(root);
                    xmlDoc.Save(xmlPath);
                }
                xmlDoc.Load(xmlPath);
                string result = "";
                System.Xml.XmlElement rootElement = xmlDoc.DocumentElement;
                // The XPath is the root's own name, so this selects the root element and iterates
                // its direct children.
                System.Xml.XmlNodeList nodes = xmlDoc.SelectSingleNode(rootElement.Name).ChildNodes;
                foreach (System.Xml.XmlNode node in nodes) {
                    if (node.NodeType != System.Xml.XmlNodeType.Comment) {
                        // The cast throws for any non-comment node that is not an element, such as
                        // a text node, which sends the call to the catch and its error result.
                        System.Xml.XmlElement nodeElem = ((System.Xml.XmlElement)(node));
                        // A child is handled when its name equals the name of the root's first
                        // child; the nodes then searched are the children of
                        // rootElement.FirstChild.
                        if (nodeElem.Name == rootElement.FirstChild.Name) {
                            System.Xml.XmlNodeList childNodes = rootElement.FirstChild.ChildNodes;
                            foreach (System.Xml.XmlNode nodeEle in childNodes) {
                                System.Xml.XmlElement childElem = ((System.Xml.XmlElement)(nodeEle));
                                if (childElem.Name == Node) {
                                    if (flag == 1) {
                                        // Reads concatenate the text of every matching child, so
                                        // two matching children holding "a" and "b" return "ab".
                                        if ((nodeEle.InnerText != null) && (nodeEle.InnerText != "")) {
                                            result = result + nodeEle.InnerText;
                                        }
                                    }
                                    else {
                                        nodeEle.InnerText = Value;
                                        xmlDoc.Save(xmlPath);
                                        // Every write returns this fixed value, and the block
                                        // below also relies on it to tell that a node was already
                                        // updated.
                                        result = "9999999999999999999";
                                    }
                                }
                            }
                            if ((flag != 1) && (result == "")) {
                                System.Xml.XmlNode childNode = xmlDoc.CreateNode("element", Node, "");
                                // A write creates the element only when no child with this name was
                                // found. Because result is set to the sentinel on every write,
                                // a write that updated an existing node never adds a duplicate. A
                                // read of a missing or empty element changes nothing.
                                childNode.InnerText = Value;
                                nodeElem.AppendChild(childNode);
                                xmlDoc.Save(xmlPath);
                                result = "9999999999999999999";
                            }
                        }
                    }
                }
                return result;
            }
            catch {
                // Any failure in loading, casting or saving returns this value, which differs from
                // the write result only in its last digit.
                return "9999999999999999990";
            }
        }
        /// <summary>
        /// Concatenates the current year, month, day, hour, minute and second without padding, then
        /// adds five characters from Rand.Str. Because nothing is padded, month 1 day 11 and month
        /// 11 day 1 both give "111", so distinct names depend on the random suffix.
        /// </summary>
        public static string newFileName() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(System.DateTime.Now.Year.ToString());
            sb.Append(System.DateTime.Now.Month.ToString());
            sb.Append(System.DateTime.Now.Day.ToString());
            sb.Append(System.DateTime.Now.Hour.ToString());
            sb.Append(System.DateTime.Now.Minute.ToString());
            sb.Append(System.DateTime.Now.Second.ToString());
            sb.Append(EVVENIA.Common.Rand.Str(5));
            return sb.ToString();
        }
        /// <summary>
        /// Appends text as one line to ComGameLog.txt in the site root. When MapPath fails, for
        /// example when HttpContext.Current is null outside a request, the catch falls back to
        /// D:\ComGameLog.txt.
        /// </summary>
        public static void SetComGameLog(string text) {
            System.IO.StreamWriter sw;
            string logFile = "ComGameLog.txt";
            string filePath = "D:\\";
            try {
                string RootDir = System.Web.HttpContext.Current.Server.MapPath("/");
                filePath = RootDir + "\\" + logFile;
            }
            catch {
                filePath += logFile;
            }
            if (System.IO.File.Exists(filePath)) {
                sw = System.IO.File.AppendText(filePath);
            }
            else {
                sw = System.IO.File.CreateText(filePath);
            }
            sw.WriteLine(text);
            sw.Close();
        }
    }
}


namespace EVVENIA.Common.Helper {
    /// <summary>
    /// Wraps two named log4net loggers behind static methods: info messages go to the logger named
    /// loginfo, and errors with their exceptions go to logerror.
    /// </summary>
    public class LogHelper {
        /// <summary>
        /// Loads log4net settings from the application's configuration file; the overload below
        /// reads them from the given file instead.
        /// </summary>
        public static void SetConfig() {
            log4net.Config.XmlConfigurator.Configure();
        }
        public static void SetConfig(System.IO.FileInfo configFile) {
            log4net.Config.XmlConfigurator.Configure(configFile);
        }
        public static void WriteLog(string info) {
            // The level check skips the call when Info is not enabled for this logger.
            if (loginfo.IsInfoEnabled) {
                loginfo.Info(info);
            }
        }
        public static void WriteLog(string info, System.Exception se) {
            // Errors are written only when the Error level is enabled for logerror, and the
            // exception is passed along with the message.
            if (logerror.IsErrorEnabled) {
                logerror.Error(info, se);
            }
        }
        /// <summary>
        /// Both loggers are static readonly, so they are fetched once, when LogHelper is first
        /// used, and shared by all callers.
        /// </summary>
        public static readonly log4net.ILog loginfo = log4net.LogManager.GetLogger("loginfo");
        public static readonly log4net.ILog logerror = log4net.LogManager.GetLogger("logerror");
    }
}
