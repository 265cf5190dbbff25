// Stands in for SharePoint 2007: the web server part, handing each request to ASP.NET.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace SharePointWebServices
{
    /// <summary>
    /// Lives in the ASP.NET application's domain and hands it the requests an HttpListener takes.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// The URL of the web application whose sites the requests are for, without its last slash.
        /// </summary>
        internal static string WebApplicationUrl;

        public void Listen(int port, string webApplicationUrl)
        {
            WebApplicationUrl = webApplicationUrl.TrimEnd('/');
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(state => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)));
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// One request of the HttpListener, as ASP.NET reads and answers it.
    /// </summary>
    class ListenerWorkerRequest : SimpleWorkerRequest
    {
        readonly HttpListenerContext context;

        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.Substring(1), context.Request.Url.Query.TrimStart('?'), null)
        {
            this.context = context;
        }

        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetUriPath() { return context.Request.Url.AbsolutePath; }
        public override string GetFilePath() { return context.Request.Url.AbsolutePath; }
        public override string GetPathInfo() { return string.Empty; }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetKnownRequestHeader(int index) { return context.Request.Headers[GetKnownRequestHeaderName(index)]; }
        public override string GetUnknownRequestHeader(string name) { return context.Request.Headers[name]; }

        public override string[][] GetUnknownRequestHeaders()
        {
            return Array.ConvertAll(context.Request.Headers.AllKeys, name => new[] { name, context.Request.Headers[name] });
        }

        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override byte[] GetPreloadedEntityBody()
        {
            MemoryStream body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            return body.ToArray();
        }

        /// <summary>
        /// The description is dropped here, so the listener sends its standard reason phrase for
        /// the code, unlike an ASP.NET host that passes the description on.
        /// </summary>
        public override void SendStatus(int statusCode, string statusDescription) { context.Response.StatusCode = statusCode; }

        // The listener writes the length itself.
        public override void SendKnownResponseHeader(int index, string value)
        {
            if (index != HeaderContentLength) context.Response.Headers[GetKnownResponseHeaderName(index)] = value;
        }

        public override void SendUnknownResponseHeader(string name, string value) { context.Response.Headers[name] = value; }
        public override void SendResponseFromMemory(byte[] data, int length) { context.Response.OutputStream.Write(data, 0, length); }
        public override void EndOfRequest() { context.Response.Close(); }
    }
}
