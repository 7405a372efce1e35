/*
 * Builds an HTML pager for an ASP.NET list page whose links keep the rest of the current query
 * string. GetParameter gathers every other query parameter of the current request into an
 * "&"-prefixed string. GetPage calls it with the page parameter's name, so each link it writes is
 * "?name=N" followed by those pairs. GetPage takes a zero-based page index, makes it one-based and
 * clamps it to the page count, then picks labels and extras from PageType. It appends
 * first/previous links, numbered links, next/last links, an optional summary and an optional
 * drop-down. Both methods read HttpContext.Current, so they only work while a request is being
 * handled.
 */
using System;
using System.Web;
using System.Text;

namespace IxdaVia.Common.Utils
{
    /// <summary>
    /// Holds no state; both methods are static and read only the current request.
    /// </summary>
    public class PageUtils
    {
        /// <summary>
        /// Rebuilds the current query string minus the named key, compared case-insensitively. Each
        /// pair starts with "&amp;" so the result can follow "?name=N" directly, and keys and
        /// values are URL-encoded. A token without "=", which has no key, is left out. No query
        /// parameters give an empty string.
        /// </summary>
        public static string GetParameter(string ExceptionQueryName)
        {
            string strGetParas = "";

            foreach (string key in HttpContext.Current.Request.QueryString)
            {
                if (key != null && key.ToUpper() != ExceptionQueryName.ToUpper())
                {
                    // The value is read again from QueryString by key, so a key repeated in the
                    // URL yields its values joined by commas, and that joined value is encoded as
                    // one.
                    strGetParas += "&" + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString[key]);
                }
            }
            return strGetParas;
        }

        /// <summary>
        /// Returns the pager HTML. ResultPage arrives zero-based, and PageName is both the query
        /// key of every link and the key GetParameter leaves out so it is not repeated. A PageSize
        /// of 0 throws DivideByZeroException at the division below.
        /// </summary>
        public static string GetPage(int PageType, int RowCount, int PageSize, int ResultPage, string PageName)
        {
            StringBuilder sbPages = new StringBuilder();
            // Converts to the one-based page number used by every link and label below.
            ResultPage++;
            string strGetParas = GetParameter(PageName);

            string strFirst = "", strPre = "", strNext = "", strLast = "";
            string strHrefFirst = "", strHrefPre = "", strHrefNext = "", strHrefLast = "";
            string strCurSelect = "";
            bool ShowTotal = false;
            bool ShowCombox = false;

            //总页面数
            int PageCount = RowCount / PageSize;
            // Rounds up: 95 rows at 10 per page give 9 full pages plus a remainder, so PageCount
            // is 10.
            if (RowCount % PageSize > 0)
            {
                PageCount++;
            }
            // Clamps a request past the end to the last page; with zero rows PageCount is 0, so
            // ResultPage becomes 0 and none of the four hrefs below gets set.
            if (ResultPage > PageCount)
            {
                ResultPage = PageCount;
            }

            sbPages.Append("");

            //样式选择
            switch (PageType)
            {
                // Types 0 and 3 show the summary and drop-down, types 1, 2 and 4 turn them off,
                // and type 5 keeps their false defaults. Any other PageType leaves all four labels
                // empty.
                case 0:
                    {
                        ShowTotal = true;
                        ShowCombox = true;
                        strFirst = "首页";
                        strPre = "上一页";
                        strNext = "下一页";
                        strLast = "末页";
                        break;
                    }
                case 1:
                    {
                        ShowTotal = false;
                        ShowCombox = false;
                        strFirst = "首页";
                        strPre = "上一页";
                        strNext = "下一页";
                        strLast = "末页";
                        break;
                    }
                case 2:
                    {
                        ShowTotal = false;
                        ShowCombox = false;
                        // Type 2 uses image buttons from fixed site paths, with the text labels as
                        // alt text.
                        strFirst = "<img src=\"/WebSite/Images/Page/Page_First.gif\" alt=\"首页\" border=\"0\"/>";
                        strPre = "<img src=\"/WebSite/Images/Page/Page_Up.gif\" alt=\"上一页\" border=\"0\"/>";
                        strNext = "<img src=\"/WebSite/Images/Page/Page_Next.gif\" alt=\"下一页\" border=\"0\"/>";
                        strLast = "<img src=\"/WebSite/Images/Page/Page_Finally.gif\" alt=\"末页\" border=\"0\"/>";
                        break;
                    }
                case 3:
                    {
                        ShowTotal = true;
                        ShowCombox = true;
                        strFirst = "首页";
                        strPre = "上一頁";
                        strNext = "下一頁";
                        strLast = "末页";
                        break;
                    }
                case 4:
                    {
                        ShowTotal = false;
                        ShowCombox = false;
                        strFirst = "First";
                        strPre = "Prev";
                        strNext = "Next";
                        strLast = "Last";
                        break;
                    }
                case 5:
                    {
                        strFirst = "首页";
                        strPre = "上一页";
                        strNext = "下一页";
                        strLast = "末页";
                        break;
                    }
            }

            //超链接设置
            if (ResultPage > 1)
            {
                // Each href is set only when its target page exists and differs from the current
                // one; an unset href stays empty, so its anchor has no link. Example: page 4 of 10
                // with PageName "page" gives ?page=1, ?page=3, ?page=5 and ?page=10.
                strHrefFirst = "href=\"?" + PageName + "=1" + strGetParas + "\"";
            }
            if ((ResultPage - 1) > 0)
            {
                strHrefPre = "href=\"?" + PageName + "=" + (ResultPage - 1) + strGetParas + "\"";
            }
            if ((ResultPage + 1) <= PageCount)
            {
                strHrefNext = "href=\"?" + PageName + "=" + (ResultPage + 1) + strGetParas + "\"";
            }
            if (ResultPage < PageCount)
            {
                strHrefLast = "href=\"?" + PageName + "=" + PageCount + strGetParas + "\"";
            }

            // Only types 0 and 1 draw numbered links; every other type gets just the four labels.
            if (PageType == 0 || PageType == 1)
            {
                int ShowPageCount = 7;

                //首页与上一页
                sbPages.Append(string.Format("<a {0} class=\"pfirst\">{1}</a>", strHrefFirst, strFirst));
                // On the first page, or with no rows, the previous anchor is written without an
                // href, so it does not navigate.
                if (ResultPage == 1 || RowCount == 0)
                {
                    sbPages.Append(string.Format("<a class=\"prev\">{0}</a>", strPre));
                }
                else
                {
                    sbPages.Append(string.Format("<a {0} class=\"prev\">{1}</a>", strHrefPre, strPre));
                }


                //数字页码列表
                int StartPos = ResultPage;
                int EndPos = ShowPageCount - 1 + ResultPage;
                if (PageCount > ShowPageCount)
                {
                    if (ResultPage >= ShowPageCount / 2)
                    {
                        StartPos = ResultPage - (ShowPageCount / 2 - 1);
                        EndPos = ShowPageCount / 2 + ResultPage;
                    }
                    if ((PageCount - ResultPage) < (ShowPageCount / 2))
                    {
                        StartPos = ResultPage - (ShowPageCount - 1 - (PageCount - ResultPage));
                        EndPos = PageCount;
                    }
                }

                //分页前…
                if (PageCount > ShowPageCount && ResultPage > ShowPageCount)
                {

                    // Once the current page lies past the first block of seven, pages 1 and 2 are
                    // linked before an ellipsis.
                    StartPos = 1;
                    while (StartPos <= 2)
                    {
                        sbPages.Append(string.Format("<a href=\"?" + PageName + "={0}" + strGetParas + "\">{1}</a>", StartPos, StartPos));
                        StartPos++;
                    }
                    sbPages.Append("...");
                }

                //计算分页翻页效果
                if (ResultPage % ShowPageCount == 0)
                {
                    // Picks the fixed block of seven that holds ResultPage rather than a window
                    // centred on it. Page 7 gives 7/7*7-7+1 = 1, so pages 1 to 7 are drawn; page 8
                    // gives 1*7+1 = 8, so pages 8 to 14 are drawn.
                    StartPos = (ResultPage / ShowPageCount) * ShowPageCount - ShowPageCount + 1;
                }
                else
                {
                    StartPos = (ResultPage / ShowPageCount) * ShowPageCount + 1;
                }
                //循环页码
                int EndNum = StartPos + ShowPageCount;
                // EndNum is one past the last page drawn and is capped at PageCount + 1, so the
                // final block stops at the last page.
                if (EndNum > PageCount)
                {
                    EndNum = PageCount + 1;
                }
                while (StartPos < EndNum)
                {
                    if (StartPos == ResultPage)
                    {
                        sbPages.Append(string.Format("<a class=\"cur\">{0}</a>", StartPos));
                    }
                    else
                    {
                        // Non-positive numbers come up only when ResultPage is 0 (no rows), where
                        // the block starts at -6. They are skipped here, but 0 equals ResultPage
                        // and is written as the current page above.
                        if (StartPos > 0)
                        {
                            sbPages.Append(string.Format("<a href=\"?" + PageName + "={0}" + strGetParas + "\">{1}</a>", StartPos, StartPos));
                        }
                    }
                    StartPos++;
                }

                //分页后…
                // Only the last two pages that the block above did not draw, EndNum being the
                // first page past it.
                if (PageCount > 11 && (EndNum <= PageCount))
                {
                    sbPages.Append("...");
                    // Example: with 20 pages and current page 4, pages 1 to 7 are drawn and EndNum
                    // is 8, so pages 19 and 20 follow the ellipsis. When EndNum equals PageCount,
                    // the page before it has already been drawn, so only the last page is added.
                    if (EndNum == PageCount)
                    {
                        StartPos = PageCount;
                    }
                    else
                    {
                        StartPos = PageCount - 1;
                    }
                    while (StartPos <= PageCount)
                    {
                        sbPages.Append(string.Format("<a href=\"?" + PageName + "={0}" + strGetParas + "\">{1}</a>", StartPos, StartPos));
                        StartPos++;
                    }
                }

                //尾页与下一页
                if (ResultPage == PageCount || RowCount == 0)
                {
                    // On the last page, or with no rows, next is written without a link; last
                    // still uses strHrefLast, which is empty in those cases.
                    sbPages.Append(string.Format("<a class=\"next\">{0}</a>", strNext));
                }
                else
                {
                    sbPages.Append(string.Format("<a {0} class=\"next\">{1}</a>", strHrefNext, strNext));
                }
                sbPages.Append(string.Format("<a {0} class=\"plast\">{1}</a>", strHrefLast, strLast));
            }
            else
            {
                // Types 2 to 5 write the four anchors in a fixed order with no class. The first
                // and previous anchors carry no href on page 1, and the next and last anchors
                // carry none on the last page.
                sbPages.Append(string.Format("<a {0}>{1}</a>", strHrefFirst, strFirst));
                sbPages.Append(string.Format("<a {0}>{1}</a>", strHrefPre, strPre));
                sbPages.Append(string.Format("<a {0}>{1}</a>", strHrefNext, strNext));
                sbPages.Append(string.Format("<a {0}>{1}</a>", strHrefLast, strLast));
            }

            //显示汇总分页信息
            if (ShowTotal)
            {
                // Reports the clamped one-based page, so with no rows it shows page 0 of 0.
                sbPages.Append(string.Format("　第<span>{0}</span>页/共<span>{1}</span>页，<span>{2}</span>条/页 总：<span>{3}</span>条 ", ResultPage, PageCount, PageSize, RowCount));
            }


            //下拉列表
            if (ShowCombox)
            {
                sbPages.Append("　至：");
                // Each option's value is a relative URL that opens in the same window.
                // selectedIndex is then reset to the first option, so the list does not keep the
                // choice.
                sbPages.Append("<select name=\"PageSelect\" onChange=\"window.open(this.options[this.selectedIndex].value,'_self');this.selectedIndex=0\">");
                for (int i = 1; i <= PageCount; i++)
                {
                    // Marks the option for the current page as selected; with zero pages the loop
                    // adds no options.
                    strCurSelect = (ResultPage == i ? "selected" : "");
                    sbPages.Append(string.Format("<option value=\"?{0}={1}{2}\" {3}>-{4}-</option>", PageName, i, strGetParas, strCurSelect, i));
                }
                sbPages.Append("</select>");
            }

            sbPages.Append("");

            return sbPages.ToString();
        }
    }
}
