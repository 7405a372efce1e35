using System;
using Castle.ActiveRecord;
namespace EVVENIA.Model
{
	/// <summary>
	/// DalriDor_Info_New 实体类。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[ActiveRecord("DalriDor_Info_New")]
	public class DalriDor_Info_New : ActiveRecordBase<DalriDor_Info_New>
	{
		#region Model
		private int _infoId;
		/// <summary>
		/// Info_ID is an identity key: the database assigns it on insert, so a value set before
		/// saving is not the one stored. Property access has ActiveRecord set the key it is given
		/// back through the property.
		/// </summary>
		[PrimaryKey(PrimaryKeyType.Identity, "Info_ID",Access=PropertyAccess.Property)]
		/// <summary>
		/// 自增ID
		/// </summary>
		public int Info_ID
		{
			set{ _infoId=value;}
			get{return _infoId;}
		}
		/// <summary>
		/// Info_ClassID is non-nullable, so an unset record saves class 0 rather than NULL.
		/// </summary>
		private int _infoClassId;
		[Property("Info_ClassID")]
		/// <summary>
		/// 类别ID
		/// </summary>
		public int Info_ClassID
		{
			set{ _infoClassId=value;}
			get{return _infoClassId;}
		}
		/// <summary>
		/// Info_ClassTitle is stored beside Info_ClassID in this row; changing one does not update
		/// the other.
		/// </summary>
		private string _infoClassTitle;
		[Property("Info_ClassTitle")]
		/// <summary>
		/// 类型
		/// </summary>
		public string Info_ClassTitle
		{
			set{ _infoClassTitle=value;}
			get{return _infoClassTitle;}
		}
		/// <summary>
		/// Nullable ints map to nullable columns; a null here is saved as database NULL, not as
		/// zero, so queries must treat the two apart.
		/// </summary>
		private int? _infoItemId;
		[Property("Info_ItemID")]
		/// <summary>
		/// 样式ID
		/// </summary>
		public int? Info_ItemID
		{
			set{ _infoItemId=value;}
			get{return _infoItemId;}
		}
		private int? _infoUserId;
		[Property("Info_UserID")]
		/// <summary>
		/// 会员id
		/// </summary>
		public int? Info_UserID
		{
			set{ _infoUserId=value;}
			get{return _infoUserId;}
		}
		private string _infoType;
		[Property("Info_Type")]
		/// <summary>
		/// 类型
		/// </summary>
		public string Info_Type
		{
			set{ _infoType=value;}
			get{return _infoType;}
		}
		private string _infoTitleNo;
		[Property("Info_TitleNO")]
		/// <summary>
		/// 文章编号
		/// </summary>
		public string Info_TitleNO
		{
			set{ _infoTitleNo=value;}
			get{return _infoTitleNo;}
		}
		private string _infoTitle;
		[Property("Info_Title")]
		/// <summary>
		/// 文章名称
		/// </summary>
		public string Info_Title
		{
			set{ _infoTitle=value;}
			get{return _infoTitle;}
		}
		private string _infoSubTitle;
		[Property("Info_SubTitle")]
		/// <summary>
		/// 副标题
		/// </summary>
		public string Info_SubTitle
		{
			set{ _infoSubTitle=value;}
			get{return _infoSubTitle;}
		}
		private string _infoColor;
		[Property("Info_Color")]
		/// <summary>
		/// 颜色
		/// </summary>
		public string Info_Color
		{
			set{ _infoColor=value;}
			get{return _infoColor;}
		}
		private string _infoSource;
		[Property("Info_Source")]
		/// <summary>
		/// 来源
		/// </summary>
		public string Info_Source
		{
			set{ _infoSource=value;}
			get{return _infoSource;}
		}
		private string _infoAuthor;
		[Property("Info_Author")]
		/// <summary>
		/// 作者
		/// </summary>
		public string Info_Author
		{
			set{ _infoAuthor=value;}
			get{return _infoAuthor;}
		}
		private string _infoTags;
		[Property("Info_Tags")]
		/// <summary>
		/// TAG标签
		/// </summary>
		public string Info_Tags
		{
			set{ _infoTags=value;}
			get{return _infoTags;}
		}
		private string _infoFlag;
		[Property("Info_Flag")]
		/// <summary>
		/// 专题
		/// </summary>
		public string Info_Flag
		{
			set{ _infoFlag=value;}
			get{return _infoFlag;}
		}
		private string _infoSmallPic;
		[Property("Info_SmallPic")]
		/// <summary>
		/// 小图片
		/// </summary>
		public string Info_SmallPic
		{
			set{ _infoSmallPic=value;}
			get{return _infoSmallPic;}
		}
		private string _infoBigPic;
		[Property("Info_BigPic")]
		/// <summary>
		/// 大图片
		/// </summary>
		public string Info_BigPic
		{
			set{ _infoBigPic=value;}
			get{return _infoBigPic;}
		}
		private string _infoGoUrl;
		[Property("Info_GoUrl")]
		/// <summary>
		/// 跳转链接
		/// </summary>
		public string Info_GoUrl
		{
			set{ _infoGoUrl=value;}
			get{return _infoGoUrl;}
		}
		private int? _infoMoney;
		[Property("Info_Money")]
		/// <summary>
		/// 权限
		/// </summary>
		public int? Info_Money
		{
			set{ _infoMoney=value;}
			get{return _infoMoney;}
		}
		private string _infoArrayFile;
		[Property("Info_ArrayFile")]
		/// <summary>
		/// 附属文件
		/// </summary>
		public string Info_ArrayFile
		{
			set{ _infoArrayFile=value;}
			get{return _infoArrayFile;}
		}
		private string _infoDescribe;
		[Property("Info_Describe")]
		/// <summary>
		/// 描述
		/// </summary>
		public string Info_Describe
		{
			set{ _infoDescribe=value;}
			get{return _infoDescribe;}
		}
		private string _infoContent;
		[Property("Info_Content")]
		/// <summary>
		/// 文章内容
		/// </summary>
		public string Info_Content
		{
			set{ _infoContent=value;}
			get{return _infoContent;}
		}
		private int? _infoOrder;
		[Property("Info_Order")]
		/// <summary>
		/// 排序
		/// </summary>
		public int? Info_Order
		{
			set{ _infoOrder=value;}
			get{return _infoOrder;}
		}
		/// <summary>
		/// Info_IsItalic is a plain int, not int?, so a new record saves 0 unless set, and loading
		/// a NULL from this column cannot fit this type.
		/// </summary>
		private int _infoIsItalic;
		[Property("Info_IsItalic")]
		/// <summary>
		/// 是否斜体
		/// </summary>
		public int Info_IsItalic
		{
			set{ _infoIsItalic=value;}
			get{return _infoIsItalic;}
		}
		/// <summary>
		/// Info_IsBold is a non-nullable int like Info_IsItalic: 0 is saved when unset, and a NULL
		/// in the column cannot be held here.
		/// </summary>
		private int _infoIsBold;
		[Property("Info_IsBold")]
		/// <summary>
		/// 是否粗
		/// </summary>
		public int Info_IsBold
		{
			set{ _infoIsBold=value;}
			get{return _infoIsBold;}
		}
		/// <summary>
		/// Info_Hits may be null on older or new rows; add to it only after treating null as a
		/// count.
		/// </summary>
		private int? _infoHits;
		[Property("Info_Hits")]
		/// <summary>
		/// 点击量
		/// </summary>
		public int? Info_Hits
		{
			set{ _infoHits=value;}
			get{return _infoHits;}
		}
		/// <summary>
		/// Status flags here are int? rather than bool, so null, 0 and any other value are all
		/// storable; code reading them must decide what null means.
		/// </summary>
		private int? _infoIsLock;
		[Property("Info_IsLock")]
		/// <summary>
		/// 是否锁定
		/// </summary>
		public int? Info_IsLock
		{
			set{ _infoIsLock=value;}
			get{return _infoIsLock;}
		}
		private int? _infoIsHot;
		[Property("Info_IsHot")]
		/// <summary>
		/// 是否热点
		/// </summary>
		public int? Info_IsHot
		{
			set{ _infoIsHot=value;}
			get{return _infoIsHot;}
		}
		private int? _infoIsHtml;
		[Property("Info_IsHtml")]
		/// <summary>
		/// 是否生成静态
		/// </summary>
		public int? Info_IsHtml
		{
			set{ _infoIsHtml=value;}
			get{return _infoIsHtml;}
		}
		/// <summary>
		/// Info_IsDel marks deletion in a column; the row stays in the table until it is removed
		/// some other way.
		/// </summary>
		private int? _infoIsDel;
		[Property("Info_IsDel")]
		/// <summary>
		/// 是否删除
		/// </summary>
		public int? Info_IsDel
		{
			set{ _infoIsDel=value;}
			get{return _infoIsDel;}
		}
		private string _infoAdminUser;
		[Property("Info_AdminUser")]
		/// <summary>
		/// 操作人
		/// </summary>
		public string Info_AdminUser
		{
			set{ _infoAdminUser=value;}
			get{return _infoAdminUser;}
		}
		/// <summary>
		/// Info_CreateTime and Info_UpdateTime are not filled in by this class; callers must set
		/// them before saving.
		/// </summary>
		private DateTime? _infoCreateTime;
		[Property("Info_CreateTime")]
		/// <summary>
		/// 添加时间
		/// </summary>
		public DateTime? Info_CreateTime
		{
			set{ _infoCreateTime=value;}
			get{return _infoCreateTime;}
		}
		private DateTime? _infoUpdateTime;
		[Property("Info_UpdateTime")]
		/// <summary>
		/// 修改时间
		/// </summary>
		public DateTime? Info_UpdateTime
		{
			set{ _infoUpdateTime=value;}
			get{return _infoUpdateTime;}
		}
		private string _infoHtmlTemplate;
		[Property("Info_HtmlTemplate")]
		/// <summary>
		/// 样式模板
		/// </summary>
		public string Info_HtmlTemplate
		{
			set{ _infoHtmlTemplate=value;}
			get{return _infoHtmlTemplate;}
		}
		private string _infoMarkName;
		[Property("Info_MarkName")]
		/// <summary>
		/// 自定义文件名
		/// </summary>
		public string Info_MarkName
		{
			set{ _infoMarkName=value;}
			get{return _infoMarkName;}
		}
		/// <summary>
		/// Info_Language is free text with no check here, so values must match whatever other
		/// records use to be found together.
		/// </summary>
		private string _infoLanguage;
		[Property("Info_Language")]
		/// <summary>
		/// 语言
		/// </summary>
		public string Info_Language
		{
			set{ _infoLanguage=value;}
			get{return _infoLanguage;}
		}
		#endregion Model

	}
}
