using System.Web.UI;

// The bar chart's images, for SharePoint 2010 (SharePoint 2013 and later serve them from _layouts).
[assembly: WebResource("SelmeLio.Bar7.jpg", "image/jpeg")]
[assembly: WebResource("SelmeLio.Bar0.gif", "image/gif")]
