<%@ Page Language="C#" %>
<%@ Register Assembly="IxdaVia" Namespace="IxdaVia.Web.UI.Control" TagPrefix="ixda" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>News</title>
</head>
<body>
    <ixda:IxdaVia_NewsPage runat="server" PageName="Page" PageSize="5" PageType="0" HqlOrder="Info_ID desc" TemplateFile="news.htm" LinkUrl="Default.aspx?id=" />
</body>
</html>
