// Stands in for SharePoint 2007: its web services answer under /_vti_bin/ of every site path.
using System;
using System.Web;
using Microsoft.SharePoint;

namespace SharePointWebServices
{
    public class Global : HttpApplication
    {
        const string ServicesFolder = "/_vti_bin/";

        /// <summary>
        /// Serves /SITE/_vti_bin/X.asmx from /_vti_bin/X.asmx; the raw URL keeps the site path.
        /// </summary>
        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            int index = Request.Path.IndexOf(ServicesFolder, StringComparison.OrdinalIgnoreCase);
            if (index > 0) Context.RewritePath(Request.Path.Substring(index));
        }

        /// <summary>
        /// Opens the site collection the request was sent to; its web is the one at the request's path.
        /// </summary>
        internal static SPSite OpenSite(HttpContext context)
        {
            string rawUrl = context.Request.RawUrl;
            string sitePath = rawUrl.Substring(0, rawUrl.IndexOf(ServicesFolder, StringComparison.OrdinalIgnoreCase) + 1);
            return new SPSite(Host.WebApplicationUrl + sitePath);
        }
    }
}
