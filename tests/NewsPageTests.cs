/*
 * Renders the IxdaVia_NewsPage control and the PageUtils pager in the hosted site and checks the
 * HTML they produce. Tests that need rows add them through NewsRows under this test's own
 * Info_Type, then fetch a page with Site.Host.Get. The inline and failing cases write their own
 * .aspx files into Site.Dir, each starting with Register so the ixda prefix resolves. Pager tests
 * call PageUtils inside Site.Host.Run, with the query string passed in as the request's own.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using IxdaVia.Common.Utils;
using Xunit;

namespace IxdaVia.Tests
{
    public class NewsPageTests : NewsRows
    {
        /// <summary>
        /// The directives each generated page needs: C# as the page language, and the ixda tag
        /// prefix mapped to the control namespace in the IxdaVia assembly.
        /// </summary>
        private const string Register = "<%@ Page Language=\"C#\" %><%@ Register Assembly=\"IxdaVia\" Namespace=\"IxdaVia.Web.UI.Control\" TagPrefix=\"ixda\" %>";

        /// <summary>
        /// Returns the number inside the pager's current-page link, or an empty string when the
        /// HTML has none.
        /// </summary>
        private static string Current(string html)
        {
            return Regex.Match(html, "<a class=\"cur\">(\\d+)</a>").Groups[1].Value;
        }

        [Fact]
        public void DefaultPageListsThePageAskedForAndMarksItInThePager()
        {
            // The page count below uses GetCount with no filter, so Default.aspx lists every news
            // row, not only this test's. The new rows are the newest and fill the first pages.
            AddRows(12);
            // Newest first, five a page: N12 to N8, then N7 to N3.
            string first = Site.Host.Get("Default.aspx", "");
            Assert.Contains(">N12</a>", first);
            Assert.Contains(">N8</a>", first);
            Assert.DoesNotContain(">N7</a>", first);
            Assert.Equal("1", Current(first));

            string second = Site.Host.Get("Default.aspx", "Page=2");
            Assert.Contains("<a href=\"Default.aspx?id=", second);
            Assert.Contains(">N7</a>", second);
            Assert.Contains(">N3</a>", second);
            Assert.DoesNotContain(">N8</a>", second);
            Assert.DoesNotContain(">N2</a>", second);
            Assert.Equal("2", Current(second));

            // Pages of five, rounded up: 12 rows give (12 + 4) / 5 = 3. A page number past the end
            // is expected to show the last page, marked as current.
            int pages = (_bll.GetCount("") + 4) / 5;
            string past = Site.Host.Get("Default.aspx", "Page=99");
            Assert.Equal(pages.ToString(), Current(past));
            Assert.Contains("<li>", past);
            Assert.Contains("第<span>" + pages + "</span>页", past);
        }

        [Fact]
        public void InlineTemplateRenders()
        {
            AddRows(5);
            // PageSize 2 over five rows in Info_Order, so p=2 gives N3 and N4. The template checks
            // looping and #if on an unset variable. It also checks that $!Nothing prints nothing
            // while $Nothing stays as written, and that StringUtils.SafeRequest turns the unset
            // hit count into 0.
            File.WriteAllText(Path.Combine(Site.Dir, "Inline.aspx"), Register +
                "<ixda:IxdaVia_NewsPage runat=\"server\" PageName=\"p\" PageSize=\"2\" PageType=\"4\" LinkUrl=\"/news?id=\" HqlWhere=\"" + Where + "\" HqlOrder=\"Info_Order\">" +
                "<TemplateHtml>#foreach($i in $InfoIList)[${i.Info_Title}:$StringUtils.SafeRequest($i.Info_Hits, 1, 0)]#end|#if($Nothing)yes#else no#end|$!Nothing|$Nothing|$LinkUrl|$ShowPage</TemplateHtml>" +
                "</ixda:IxdaVia_NewsPage>");
            // PageType 4 draws only First, Prev, Next and Last links. Five rows at two a page make
            // three pages, so page 2 links back to 1 and on to 3.
            Assert.Equal("[N3:0][N4:0]| no||$Nothing|/news?id=|<a href=\"?p=1\">First</a><a href=\"?p=1\">Prev</a><a href=\"?p=3\">Next</a><a href=\"?p=3\">Last</a>",
                Site.Host.Get("Inline.aspx", "p=2"));
        }

        [Fact]
        public void MissingTemplateFileAndFailingQueryShowOnlyTheirMessages()
        {
            File.WriteAllText(Path.Combine(Site.Dir, "Missing.aspx"), Register + "<ixda:IxdaVia_NewsPage runat=\"server\" TemplateFile=\"missing.htm\" />");
            // The whole response is the read-failure message; nothing else is rendered.
            Assert.Equal("模板文件读取失败！", Site.Host.Get("Missing.aspx", ""));
            // An unknown field in HqlWhere makes the query fail, and the control then writes only
            // its failure div.
            File.WriteAllText(Path.Combine(Site.Dir, "Failing.aspx"), Register + "<ixda:IxdaVia_NewsPage runat=\"server\" HqlWhere=\"No_Such_Field = 1\" TemplateFile=\"news.htm\" />");
            Assert.Equal("<div>IxdaVia_NewsPage：标签应用失败、请联系管理人员！</div>", Site.Host.Get("Failing.aspx", ""));
        }

        [Fact]
        public void PagerDrawsNumberedLinksTotalsAndKeepsOtherQueryParameters()
        {
            // GetParameter drops "page" even though the query holds "Page", drops the valueless
            // "flag", and re-encodes the rest with a leading &. In GetPage the fourth argument is
            // a zero-based page index, so 1 marks page 2. 45 rows at 20 a page make 3 pages.
            string pager = Site.Host.Run(page => PageUtils.GetParameter("page") + "\n" + PageUtils.GetPage(0, 45, 20, 1, "Page"), "Page=2&q=a b&flag&x=1");
            Assert.Equal("&q=a+b&x=1\n" +
                "<a href=\"?Page=1&q=a+b&x=1\" class=\"pfirst\">首页</a><a href=\"?Page=1&q=a+b&x=1\" class=\"prev\">上一页</a>" +
                "<a href=\"?Page=1&q=a+b&x=1\">1</a><a class=\"cur\">2</a><a href=\"?Page=3&q=a+b&x=1\">3</a>" +
                "<a href=\"?Page=3&q=a+b&x=1\" class=\"next\">下一页</a><a href=\"?Page=3&q=a+b&x=1\" class=\"plast\">末页</a>" +
                "　第<span>2</span>页/共<span>3</span>页，<span>20</span>条/页 总：<span>45</span>条 " +
                "　至：<select name=\"PageSelect\" onChange=\"window.open(this.options[this.selectedIndex].value,'_self');this.selectedIndex=0\">" +
                "<option value=\"?Page=1&q=a+b&x=1\" >-1-</option><option value=\"?Page=2&q=a+b&x=1\" selected>-2-</option><option value=\"?Page=3&q=a+b&x=1\" >-3-</option></select>",
                pager);
        }

        [Fact]
        public void PagerStyles()
        {
            // The first argument picks the style, and the fourth is the zero-based current page:
            // 14 marks page 15. 300 or 30 rows at 10 a page make 30 or 3 pages, and 200 rows make
            // 20.
            string pagers = Site.Host.Run(page => string.Join("\n",
                PageUtils.GetPage(1, 300, 10, 14, "P"),
                PageUtils.GetPage(2, 30, 10, 0, "P"),
                PageUtils.GetPage(3, 30, 10, 2, "P"),
                PageUtils.GetPage(4, 30, 10, 1, "P"),
                PageUtils.GetPage(5, 30, 10, 1, "P"),
                PageUtils.GetPage(9, 30, 10, 1, "P"),
                PageUtils.GetPage(1, 200, 10, 14, "P")));
            string[] lines = pagers.Split('\n');
            // 30 pages, page 15: 1 and 2, the block of seven from 15, then 29 and 30; no totals.
            Assert.Equal("<a href=\"?P=1\" class=\"pfirst\">首页</a><a href=\"?P=14\" class=\"prev\">上一页</a>" +
                "<a href=\"?P=1\">1</a><a href=\"?P=2\">2</a>...<a class=\"cur\">15</a><a href=\"?P=16\">16</a><a href=\"?P=17\">17</a><a href=\"?P=18\">18</a>" +
                "<a href=\"?P=19\">19</a><a href=\"?P=20\">20</a><a href=\"?P=21\">21</a>...<a href=\"?P=29\">29</a><a href=\"?P=30\">30</a>" +
                "<a href=\"?P=16\" class=\"next\">下一页</a><a href=\"?P=30\" class=\"plast\">末页</a>", lines[0]);
            // Style 2 draws images. On the first page the First and Prev links get no href.
            Assert.Equal("<a ><img src=\"/WebSite/Images/Page/Page_First.gif\" alt=\"首页\" border=\"0\"/></a><a ><img src=\"/WebSite/Images/Page/Page_Up.gif\" alt=\"上一页\" border=\"0\"/></a>" +
                "<a href=\"?P=2\"><img src=\"/WebSite/Images/Page/Page_Next.gif\" alt=\"下一页\" border=\"0\"/></a><a href=\"?P=3\"><img src=\"/WebSite/Images/Page/Page_Finally.gif\" alt=\"末页\" border=\"0\"/></a>", lines[1]);
            // Style 3 on the last page leaves Next and Last without href and appends the page
            // totals.
            Assert.StartsWith("<a href=\"?P=1\">首页</a><a href=\"?P=2\">上一頁</a><a >下一頁</a><a >末页</a>　第<span>3</span>页/共<span>3</span>页", lines[2]);
            Assert.Equal("<a href=\"?P=1\">First</a><a href=\"?P=1\">Prev</a><a href=\"?P=3\">Next</a><a href=\"?P=3\">Last</a>", lines[3]);
            Assert.Equal("<a href=\"?P=1\">首页</a><a href=\"?P=1\">上一页</a><a href=\"?P=3\">下一页</a><a href=\"?P=3\">末页</a>", lines[4]);
            // Style 9 keeps the four links but gives them no text.
            Assert.Equal("<a href=\"?P=1\"></a><a href=\"?P=1\"></a><a href=\"?P=3\"></a><a href=\"?P=3\"></a>", lines[5]);
            // 20 pages, page 15: the block of seven from 15 reaches the last page, so 19 and 20 are drawn once.
            Assert.Equal("<a href=\"?P=1\" class=\"pfirst\">首页</a><a href=\"?P=14\" class=\"prev\">上一页</a><a href=\"?P=1\">1</a><a href=\"?P=2\">2</a>...<a class=\"cur\">15</a>" +
                "<a href=\"?P=16\">16</a><a href=\"?P=17\">17</a><a href=\"?P=18\">18</a><a href=\"?P=19\">19</a><a href=\"?P=20\">20</a>" +
                "<a href=\"?P=16\" class=\"next\">下一页</a><a href=\"?P=20\" class=\"plast\">末页</a>", lines[6]);
        }
    }
}
