// Stands in for SharePoint 2007: serves the stand-in web services (Lists, Webs, search) under /_vti_bin/ of
// any site path on a localhost port, through the stand-in object model and its farm file.
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Web.Hosting;
using Microsoft.SharePoint;

namespace SharePointWebServices
{
    static class Program
    {
        /// <summary>
        /// Serves http://localhost:PORT/ (PORT: the first argument, else the Port setting) for the web application of
        /// the WebApplication setting until stopped.
        /// </summary>
        static void Main(string[] args)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // ASP.NET loads the application's assemblies from bin/ below its folder, and finds the
            // services' types only in .dll files there.
            string bin = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
            File.Copy(typeof(Program).Assembly.Location, Path.Combine(bin, "SharePointWebServices.dll"), true);
            File.Copy(typeof(SPSite).Assembly.Location, Path.Combine(bin, Path.GetFileName(typeof(SPSite).Assembly.Location)), true);

            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
            host.Listen(port, ConfigurationManager.AppSettings["WebApplication"]);
            Console.WriteLine("Listening on http://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
