/*
 * Exercises Public and LogHelper inside the shared hosted site. Most tests pass a lambda to
 * Site.Host.Run, which runs it during a real request to Job.aspx and returns the string it built.
 * Several results are therefore joined with '|' and checked in one assertion. Files the code reads
 * are first placed in Site.Dir with Write, and files it writes are read back from that folder
 * after the request. The mail test starts a local SMTP server on port 2525, the port Site adds to
 * Web.config. The Web.config test uses a site of its own.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Web.UI;
using EVVENIA.Common;
using EVVENIA.Common.Helper;
using Xunit;

namespace IxdaVia.Tests
{
    /// <summary>
    /// Public and LogHelper, from a page of the hosted site where they need one.
    /// </summary>
    public class CommonTests
    {
        /// <summary>
        /// Creates the parent folders first, because nested paths such as xml/sys/Channel/ChParams
        /// are written here. WriteAllText overwrites an existing file, so a test can replace a file
        /// the copied site already holds.
        /// </summary>
        private static void Write(string path, string xml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Site.Dir, path)));
            File.WriteAllText(Path.Combine(Site.Dir, path), xml);
        }

        [Fact]
        public void MailIsSentWithAndWithoutAttachments()
        {
            // The attachment has to exist inside the site before the job maps ~/files/note.txt to
            // a physical path.
            Write("files/note.txt", "attached text");
            // The server stores each received message as its own file under maildir/new, which is
            // read only after the server has been killed.
            string maildir = Path.Combine(Site.Dir, "mail");
            // Debian's aiosmtpd, a real SMTP server, keeps what it receives in a Maildir.
            using (Process smtp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox " + maildir) { UseShellExecute = false }))
            {
                // The finally kills the server even when the wait or the assertion throws, so no
                // process is left holding port 2525.
                try
                {
                    // Polls up to 100 times, 100 ms apart (about ten seconds), until a connection
                    // is accepted. If the server never answers, the loop simply ends and the sends
                    // below are what fail.
                    for (int i = 0; i < 100; i++)
                    {
                        try
                        {
                            new TcpClient("127.0.0.1", 2525).Close();
                            break;
                        }
                        catch (SocketException)
                        {
                            Thread.Sleep(100);
                        }
                    }
                    // Both sends run in one request and each is expected to report true. The
                    // second one gets its attachment as a physical file path from Server.MapPath.
                    Assert.Equal("True|True", Site.Host.Run(page => new Public().IsSendEmailSuccess(new[] { "a@example.org", "b@example.org" }, "Plain", "<b>body</b>") + "|" +
                        new Public().IsSendEmailSuccess(new[] { "c@example.org" }, "Attached", "see file", new[] { page.Server.MapPath("~/files/note.txt") })));
                }
                finally
                {
                    smtp.Kill();
                }
            }
            // Single below fails when a subject is missing or stored twice, so exactly one file
            // per message is required.
            string[] mails = Directory.GetFiles(Path.Combine(maildir, "new")).Select(File.ReadAllText).ToArray();
            string plain = mails.Single(mail => mail.Contains("Subject: Plain"));
            Assert.Contains("a@example.org", plain);
            Assert.Contains("b@example.org", plain);
            // news@localhost is not among the arguments, so Public adds it to the message itself.
            Assert.Contains("news@localhost", plain);
            string attached = mails.Single(mail => mail.Contains("Subject: Attached"));
            Assert.Contains("c@example.org", attached);
            // The attachment's file name is expected to appear in the stored message text.
            Assert.Contains("note.txt", attached);
        }

        [Fact]
        public void RepeatRequestsAreRefusedWithinTheWindow()
        {
            // Two calls in the same session with a 60-second window: the first passes and the
            // second is refused. A window of 0 lets the third call through even though the
            // previous call was just made.
            Assert.Equal("True|False|True", Site.Host.Run(page => Public.CheckRefurbish(60, page.Session) + "|" + Public.CheckRefurbish(60, page.Session) + "|" + Public.CheckRefurbish(0, page.Session)));
        }

        [Fact]
        public void CacheCalls()
        {
            // Expected pieces in order: SetCache stores (True), and a second SetCache on the same
            // key is refused (False) and keeps "v". HasCacheKey gives True, the detail is "v", and
            // UpdateCache changes it to "w". Length grew by 1. After RemoveCache the key is gone
            // and its detail is empty. The last two SetCache calls differ only in their third
            // argument: 2 succeeds and 9 fails.
            Assert.Equal("True|False|v|True|v|w|1|False||True|False", Site.Host.Run(page =>
            {
                Public p = new Public();
                // A fresh key for each run, so no earlier job in the shared site can already hold
                // it.
                string key = Guid.NewGuid().ToString();
                // Length is taken before and after, and only the difference is checked, so entries
                // left by other jobs don't matter.
                int length = p.Length();
                string result = p.SetCache(key, "v") + "|" + p.SetCache(key, "other") + "|" + p.GetCache(key) + "|" + p.HasCacheKey(key) + "|" + p.GetCacheDetail(key);
                p.UpdateCache(key, "w");
                result += "|" + p.GetCache(key) + "|" + (p.Length() - length);
                p.RemoveCache(key);
                return result + "|" + p.HasCacheKey(key) + "|" + p.GetCacheDetail(key) + "|" + p.SetCache(key, "v", 2, 5) + "|" + p.SetCache(key + "x", "v", 9, 5);
            }));
        }

        [Fact]
        public void CacheEntriesExpire()
        {
            // Expected: both the three-argument and the four-argument form store the value at
            // once, and both reads come back empty after 1.5 seconds.
            Assert.Equal("True|True|v|v||", Site.Host.Run(page =>
            {
                Public p = new Public();
                string key = Guid.NewGuid().ToString();
                string result = p.SetCache(key, "v", 1) + "|" + p.SetCache(key + "s", "v", 1, 1) + "|" + p.GetCache(key) + "|" + p.GetCache(key + "s");
                // Waits past the lifetime of 1 given to both entries.
                Thread.Sleep(1500);
                return result + "|" + p.GetCache(key) + "|" + p.GetCache(key + "s");
            }));
        }

        [Fact]
        public void HtmlAndTextHelpers()
        {
            Public p = new Public();
            // "2" maps to a colour, and null falls back to white.
            Assert.Equal("#ffcc00", p.GetLightColor("2"));
            Assert.Equal("#ffffff", p.GetLightColor(null));
            DataTable table = new DataTable();
            table.Columns.Add("a");
            table.Columns.Add("b");
            table.Columns.Add("c");
            table.Rows.Add("1", "2", "3");
            table.Rows.Add("4", "5", "6");
            // The second argument yields three outcomes: 2 with this format gives the a and b
            // cells of each row in turn, 7 gives an empty string, and 4 throws
            // IndexOutOfRangeException.
            Assert.Equal("<td>1</td><td>2</td><td>4</td><td>5</td>", p.GetHtmlTable(table, 2, "<td>{0}</td><td>{1}</td>"));
            Assert.Equal("", p.GetHtmlTable(table, 7, "{0}"));
            Assert.Throws<IndexOutOfRangeException>(() => p.GetHtmlTable(table, 4, "{0}"));
            // Each space becomes &nbsp; and each \n becomes <BR />.
            Assert.Equal("a&nbsp;b<BR />c", Public.ReplaceSpace("a b\nc"));
            // The last group of the address is replaced by *, for IPv4 after the last dot and for
            // IPv6 after the last colon.
            Assert.Equal("10.1.2.*", Public.HidenLastIp("10.1.2.3"));
            Assert.Equal("2001:db8::*", Public.HidenLastIp("2001:db8::1"));
        }

        [Fact]
        public void AccessChecks()
        {
            // Expected: ValidateIP gives False for 127.0.0.* only, and True for a wildcard range,
            // another address and an empty string. CommgetGroup gives True when the first value is
            // in the comma list (spaces allowed) or the list is empty, and False for 3 in "1,2".
            // CheckKey returns the word it matched, with either flag used here, and an empty
            // string when nothing matches.
            Assert.Equal("False|True|True|True|True|False|True|True|casino|admin|", Site.Host.Run(page =>
                Public.ValidateIP("127.0.0.*") + "|" + Public.ValidateIP("10.*.*.*") + "|" + Public.ValidateIP("27.0.0.1") + "|" + Public.ValidateIP("") + "|" +
                Public.CommgetGroup("2", "1, 2") + "|" + Public.CommgetGroup("3", "1,2") + "|" + Public.CommgetGroup("3", "3") + "|" + Public.CommgetGroup("x", "") + "|" +
                Public.CheckKey("buy casino chips", true) + "|" + Public.CheckKey("admin2", false) + "|" + Public.CheckKey("hello", true)));
        }

        [Fact]
        public void SiteFileFlagAndWebConfigSetting()
        {
            string dir;
            // A separate site, because this test rewrites Web.config and sets a read-only
            // attribute that would otherwise stay in the shared site.
            Site site = Site.Create(out dir);
            // appSettings first, so that no node before it has set the unknown key's error.
            File.WriteAllText(Path.Combine(dir, "Web.config"), "<configuration><appSettings><add key=\"DisplayName\" value=\"News\" /></appSettings></configuration>");
            // Expected: saving an unknown key throws the configuration message. constReadOnly(0)
            // reads False, then True once (1) has run. (2) gives False, (1) with an explicit path
            // gives True, and 3 throws the parameter message. Saving DisplayName throws nothing.
            Assert.Equal("Web.Config配置文件未配置|False|True|True|False|True|错误参数!|nothing thrown", site.Run(page =>
                Site.Thrown(() => Public.SaveXmlElementValue("NoSuchKey", "x")) + "|" + Public.constReadOnly(0) + "|" + Public.constReadOnly(1) + "|" +
                Public.constReadOnly(0) + "|" + Public.constReadOnly(2) + "|" + Public.constReadOnly(1, "xml/sys/base.config") + "|" + Site.Thrown(() => Public.constReadOnly(3)) + "|" +
                Site.Thrown(() => Public.SaveXmlElementValue("DisplayName", "Changed"))));
            // The attribute stays on the copied file after the request, so constReadOnly changed
            // the file itself.
            Assert.True(new FileInfo(Path.Combine(dir, "xml/sys/base.config")).IsReadOnly);
            // The DisplayName entry is rewritten in Web.config with its key kept and the new
            // value.
            Assert.Contains("<add key=\"DisplayName\" value=\"Changed\" />", File.ReadAllText(Path.Combine(dir, "Web.config")));
        }

        [Fact]
        public void XmlSettingsAreReadAndWritten()
        {
            // The named settings file is read by readparamConfig's second argument and later
            // rewritten by SaveXmlConfig. The CH_3 file is found through the number 3 passed to
            // readCHparamConfig.
            Write("xml/sys/mine.config", "<config><Name>mine</Name></config>");
            Write("config/im.config", "<config><Server>im.local</Server></config>");
            Write("xml/sys/Channel/ChParams/CH_3.config", "<config><Name>channel three</Name></config>");
            // Expected: KeyWord reads as spam|casino, a value that itself contains '|'. The file
            // name "mine" reads that file, and an empty name gives admin|administrator|system for
            // UserName. After the save, "mine" reads "saved". getXML with 0 returns the same long
            // number for both writes, mode 1 reads back the last title written, T2, and an absent
            // element reads as empty.
            Assert.Equal("spam|casino|mine|admin|administrator|system|im.local|channel three|saved|9999999999999999999|9999999999999999999|T2|", Site.Host.Run(page =>
            {
                // A new content file each run, so the first getXML call starts without the file.
                string file = "~/xml/Content/" + Guid.NewGuid().ToString("N") + ".xml";
                string read = Public.readparamConfig("KeyWord") + "|" + Public.readparamConfig("Name", "mine") + "|" + Public.readparamConfig("UserName", "") + "|" +
                    Public.readIMConfig("Server") + "|" + Public.readCHparamConfig("Name", 3);
                // Rewrites the file read above, so the later readparamConfig in the same request
                // returns the new value.
                Public.SaveXmlConfig("Name", "saved", "xml/sys/mine.config");
                // Writes xml/Content/news.xml, which is checked for an <item> element after the
                // request.
                Public.saveClassXML("news");
                return read + "|" + Public.readparamConfig("Name", "mine") + "|" +
                    Public.getXML(file, "title", "T1", 0) + "|" + Public.getXML(file, "title", "T2", 0) + "|" + Public.getXML(file, "title", "", 1) + "|" + Public.getXML(file, "author", "", 1);
            }));
            Assert.Contains("<item>", File.ReadAllText(Path.Combine(Site.Dir, "xml/Content/news.xml")));
        }

        [Fact]
        public void XmlSettingsErrorPaths()
        {
            // An unclosed element, so parsing this file fails.
            Write("xml/bad.xml", "<rss><item>");
            // Expected: a missing file reads as empty, and the broken file gives a fixed number
            // instead of throwing. Names containing ../ are refused with the parameter message by
            // both readparamConfig and saveClassXML.
            Assert.Equal("|9999999999999999990|错误参数!|错误参数!", Site.Host.Run(page =>
                Public.getXML("~/xml/none.xml", "title", "", 1) + "|" + Public.getXML("~/xml/bad.xml", "title", "", 1) + "|" +
                Site.Thrown(() => Public.readparamConfig("Name", "../Content/x")) + "|" + Site.Thrown(() => Public.saveClassXML("../sys/base"))));
            // Reading a missing file doesn't create it.
            Assert.False(File.Exists(Path.Combine(Site.Dir, "xml/none.xml")));
            // The refused ../sys/base save left base.config's content in place.
            Assert.Contains("KeyWord", File.ReadAllText(Path.Combine(Site.Dir, "xml/sys/base.config")));
        }

        [Fact]
        public void SelectListsFromXml()
        {
            // Names and values are alternating siblings. The list pairs the n-th stylename with
            // the n-th stylevalue and numbers the options from 01.
            Write("xml/style.config", "<styles><stylename>One</stylename><stylevalue>v1</stylevalue><stylename>Two</stylename><stylevalue>v2</stylevalue></styles>");
            // Channels are looked up by channelNumber. The second value has spaces around it,
            // which the field lookup trims.
            Write("xml/sys/channel/channelbase.config", "<channels><channel><channelNumber>1</channelNumber><channelName>News</channelName><channelvalue>news</channelvalue></channel>" +
                "<channel><channelNumber>2</channelNumber><channelName>Pictures</channelName><channelvalue> pics </channelvalue></channel></channels>");
            Write("xml/sys/channel/value.config", "<values><valuetype>text</valuetype><valueName>Text</valueName><valuetype>int</valuetype><valueName>Number</valueName></values>");
            // Five outputs are joined with '#' in one request and split afterwards; none of them
            // contains '#'.
            string[] lists = Site.Host.Run(page => Public.getxmlstylelist("style", "~/xml/style.config") + "#" + Public.getModelContentType("2") + "#" + Public.getModelContentType("999") + "#" +
                Public.getModelContentField(" 2 ") + "#" + Public.getValueType("int")).Split('#');
            Assert.Equal("<select style=\"width:150px;\" class=\"form\" name=\"style\" onchange=\"javascript:getValue(this.value);\">\r" +
                "<option value=\"v1\">01.&nbsp;One</option>\r<option value=\"v2\">02.&nbsp;Two</option>\r</select>\r", lists[0]);
            // A known number gives a disabled list, with the option of that channel marked
            // selected.
            Assert.Equal("<select disabled=\"disabled\" style=\"width:310px;\" class=\"form\" name=\"channelType\">\r" +
                "<option value=\"1\">News</option>\r<option value=\"2\" selected>Pictures</option>\r</select>\r", lists[1]);
            // An unknown number gives an enabled list, leaving two spaces where the disabled
            // attribute would go.
            Assert.StartsWith("<select  style=\"width:310px;\"", lists[2]);
            // " 2 " is matched despite its spaces, and " pics " comes back trimmed.
            Assert.Equal("pics", lists[3]);
            // The option whose value equals the argument is selected and numbered like the style
            // list, with 01. and 02.
            Assert.Equal("<select disabled=\"disabled\" style=\"width:280px;\" class=\"form\" name=\"vType\" onchange=\"javascript:getValue(this.value);\">\r" +
                "<option value=\"text\">01.Text</option>\r<option value=\"int\" selected>02.Number</option>\r</select>\r", lists[4]);
        }

        [Fact]
        public void LogFilesAreWritten()
        {
            // All four writers run inside one request. The integral log records the request's
            // address, which this hosting gives as 127.0.0.1.
            Site.Host.Run(page =>
            {
                Public.saveLogFiles(3, "u3", "Title", "Content");
                Public.SaveInLogs(7, 10, 1, "points");
                Public.savePublicLogFiles("item", "error text", "someone");
                Public.SetComGameLog("game line");
                return "";
            });
            // The log names carry the current year and month, and the public log also the day, so
            // the expected paths are rebuilt from the clock after the request.
            DateTime now = DateTime.Now;
            // The user log is named from the user number, the year and the month, ending with a
            // dash.
            Assert.Contains("title              :Title", File.ReadAllText(Path.Combine(Site.Dir, "Logs/User-3-" + now.Year + "-" + now.Month + "-")));
            Assert.Contains("IP :127.0.0.1", File.ReadAllText(Path.Combine(Site.Dir, "Logs/integral/7," + now.Year + "-" + now.Month + ".log")));
            // Month and day are padded to two digits: 3 March gives _0303.log.
            Assert.Contains("【UserName】someone", File.ReadAllText(Path.Combine(Site.Dir, "Logs/public/_" + now.Month.ToString("00") + now.Day.ToString("00") + ".log")));
            Assert.Contains("game line", File.ReadAllText(Path.Combine(Site.Dir, "ComGameLog.txt")));
        }

        [Fact]
        public void Log4netWritesInfoAndErrors()
        {
            // A second log4net setup whose FileAppender writes "logger message" lines, followed by
            // any exception text, to Logs/second.log.
            Write("log4net.config", "<log4net><appender name=\"f\" type=\"log4net.Appender.FileAppender\"><file value=\"Logs/second.log\" />" +
                "<layout type=\"log4net.Layout.PatternLayout\"><conversionPattern value=\"%logger %message%newline%exception\" /></layout></appender>" +
                "<root><level value=\"ALL\" /><appender-ref ref=\"f\" /></root></log4net>");
            Site.Host.Run(page =>
            {
                // Without an argument the configuration comes from Web.config, whose output the
                // assertion below expects in Logs/log4net.log as "loginfo - message".
                LogHelper.SetConfig();
                LogHelper.WriteLog("from Web.config");
                // Reconfigures from the file written above, so the next two messages go to
                // second.log.
                LogHelper.SetConfig(new FileInfo(page.Server.MapPath("~/log4net.config")));
                LogHelper.WriteLog("info line");
                // Given an exception, the line is written under the logerror logger and the
                // exception's message follows it.
                LogHelper.WriteLog("error line", new InvalidOperationException("boom"));
                return "";
            });
            Assert.Contains("loginfo - from Web.config", File.ReadAllText(Path.Combine(Site.Dir, "Logs/log4net.log")));
            string second = File.ReadAllText(Path.Combine(Site.Dir, "Logs/second.log"));
            Assert.Contains("loginfo info line", second);
            Assert.Contains("logerror error line", second);
            Assert.Contains("boom", second);
        }

        [Fact]
        public void NewFileNamesAreDateDigitsAndFiveRandomCharacters()
        {
            string name = Public.newFileName();
            // Expected shape: the current year, four to ten more digits, then five letters or
            // digits.
            Assert.Matches("^" + DateTime.Now.Year + "[0-9]{4,10}[A-Za-z0-9]{5}$", name);
            Assert.NotEqual(name, Public.newFileName());
        }

        [Fact]
        public void DataSetReadersAnswerTheirNotFoundMarker()
        {
            Public p = new Public();
            // With no data loaded, the object and string readers return the same not-found text,
            // and the int reader returns 999999.
            Assert.Equal("数据不存在！", p.GetDataObject(0, 0, "a"));
            Assert.Equal("数据不存在！", p.GetDataString(0, 0, "a"));
            Assert.Equal(999999, p.GetDataInt(0, 0, "a"));
        }
    }
}
