/*
 * An ASP.NET server control that renders one page of a list into HTML through a Velocity template.
 * Its settings are kept in ViewState by the properties below. Render reads the page number from
 * the query string and loads an inline or file template. It then passes the template a link, a
 * string helper, the list page fetched with the HQL where and order text, and the pager HTML built
 * from the counts that fetch returns. Any exception during rendering replaces the output with a
 * fixed message.
 */
using System;
using System.Web;
using System.Web.UI;
using IxdaVia.BLL;
using IxdaVia.Common.Helper;
using IxdaVia.Common.Utils;
using System.ComponentModel;
namespace IxdaVia.Web.UI.Control
{
    /// <summary>
    /// With ParseChildren(true), child elements in the tag's markup are read as properties, so an
    /// inner TemplateHtml element fills TemplateHtml.
    /// </summary>
    [DefaultProperty("Number"), ToolboxData("<{0}:IxdaVia_NewsPage runat=server />")]
    [ParseChildren(true), PersistChildren(false)]
    public class IxdaVia_NewsPage : System.Web.UI.Control
    {
        #region 属性定义 输出HTML的数量
        /// <summary>
        /// 数量
        /// </summary>
        [DefaultValue("10"), Category("Data"), Bindable(true), Description("信息数量")]
        public int PageSize
        {
            // Values live in ViewState, so they hold across postbacks when view state is on.
            set { this.ViewState["PageSize"] = value; }
            get
            {
                // The stored value goes through StringUtils.SafeRequest with 10 as its last
                // argument, which matches the DefaultValue of 10 shown to the designer.
                int _underValue = Convert.ToInt32(StringUtils.SafeRequest(this.ViewState["PageSize"], 1, 10));
                return _underValue;
            }
        }
        /// <summary>
        /// 样式类型
        /// </summary>
        [DefaultValue("0"), Category("Data"), Bindable(true), Description("分页样式")]
        public int PageType
        {
            set { this.ViewState["PageType"] = value; }
            get
            {
                // The value is passed to PageUtils.GetPage to pick the pager style.
                int _underValue = Convert.ToInt32(StringUtils.SafeRequest(this.ViewState["PageType"], 1, 1));
                return _underValue;
            }
        }
        /// <summary>
        /// 标记
        /// </summary>
        [DefaultValue("Page"), Category("Data"), Bindable(true), Description("分页标记")]
        public string PageName
        {
            set { this.ViewState["PageName"] = value; }
            get
            {
                // The null check means callers get an empty string, never null, when the property
                // was never set.
                string _underValue = (string)this.ViewState["PageName"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        /// <summary>
        ///列表Hql_Where 语句
        /// </summary>
        [DefaultValue(""), Category("Data"), Bindable(true), Description("HqlWhere 语句")]
        public string HqlWhere
        {
            set { ViewState["HqlWhere"] = value; }
            get
            {
                string _underValue;
                // This text is passed unchanged to NewBLL.GetListPage as the where part of the
                // query.
                _underValue = (string)ViewState["HqlWhere"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        /// <summary>
        ///列表 Hql_Order 语句
        /// </summary>
        [DefaultValue(""), Category("Data"), Bindable(true), Description("HqlOrder 语句")]
        public string HqlOrder
        {
            set { ViewState["HqlOrder"] = value; }
            get
            {
                string _underValue;
                _underValue = (string)ViewState["HqlOrder"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        /// <summary>
        /// 链接
        /// </summary>
        [DefaultValue(""), Category("File"), Bindable(true), Description("跳转地址")]
        public string LinkUrl
        {
            set { ViewState["LinkUrl"] = value; }
            get
            {
                string _underValue;
                _underValue = (string)ViewState["LinkUrl"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        /// <summary>
        /// 模板
        /// </summary>
        [DefaultValue(""), Category("File"), Bindable(true), Description("模板文件")]
        public string TemplateFile
        {
            set { ViewState["TemplateFile"] = value; }
            get
            {
                string _underValue;
                _underValue = (string)ViewState["TemplateFile"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        /// <summary>
        /// 模板
        /// </summary>
        [NotifyParentProperty(true), PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Description("模板内容")]
        public string TemplateHtml
        {
            // PersistenceMode.InnerProperty means this value is written as inner content of the
            // tag, not as an attribute.
            set { ViewState["TemplateHtml"] = value; }
            get
            {
                string _underValue;
                _underValue = (string)ViewState["TemplateHtml"];
                return _underValue == null ? string.Empty : _underValue;
            }
        }

        #endregion

        protected override void Render(HtmlTextWriter writer)
        {
            // This is created before the try block, so an exception from the constructor is not
            // caught by the handler below.
            NewBLL _InfoBLL = new NewBLL();
            try
            {
                // The current page number is read from the query-string parameter whose name is
                // PageName.
                int _PageIndex = Convert.ToInt32(StringUtils.SafeRequest(ServersUtils.GetQueryString(this.PageName), 1, 0));
                int _TotalCount = 0;
                int _ResultPage = 0;
                string _ShowPage = string.Empty;
                #region i.SearchCriteria 搜索条件
                string _HqlWhere = HqlWhere;
                string _HqlOrder = HqlOrder;

                #endregion
                VelocityHelper _VelocityHelper = new VelocityHelper();
                // A non-empty TemplateHtml takes precedence, and TemplateFile is used only when no
                // inline template is set.
                if (!(string.IsNullOrEmpty(TemplateHtml)))
                {
                    _VelocityHelper.Init();
                    if (!_VelocityHelper.TemplateToHtml(this.TemplateHtml))
                    { writer.Write("模板字符串不能为空"); }
                }
                else
                {
                    // The file template is loaded with the helper initialised on the ~/Template/
                    // root.
                    _VelocityHelper.Init("~/Template/");
                    if (!_VelocityHelper.TemplateToFile(this.TemplateFile))
                    { writer.Write("模板文件读取失败！"); }
                }

                // These Put calls set the names the template uses: LinkUrl, StringUtils, InfoIList
                // and ShowPage.
                _VelocityHelper.Put("LinkUrl", LinkUrl);
                _VelocityHelper.Put("StringUtils", new StringUtils());  //字符串函数
                // GetListPage fills _TotalCount and _ResultPage, the zero-based page it returns, as
                // out values, so this call must stay ahead of the PageUtils.GetPage line, which
                // reads both.
                _VelocityHelper.Put("InfoIList", _InfoBLL.GetListPage(_HqlWhere, _HqlOrder, PageSize, _PageIndex, out _TotalCount, out _ResultPage));
                // PageName is passed again so the pager uses the same query key the page number
                // was read from.
                _VelocityHelper.Put("ShowPage", PageUtils.GetPage(this.PageType, _TotalCount, PageSize, _ResultPage, PageName)); //得到分页页面
                // Display produces the merged HTML only after every Put above, so the template
                // sees all four values.
                writer.Write(_VelocityHelper.Display());

            }
            catch (Exception)
            {
                // Only the fixed message is shown: the exception's text stays out of the public
                // page.
                writer.Write("<div>IxdaVia_NewsPage：标签应用失败、请联系管理人员！</div>");
            }
        }
    }
}
