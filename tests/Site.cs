using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxdaVia.Tests
{
    /// <summary>
    /// A copy of example/ in a temporary folder, hosted in-process as an ASP.NET site, that sends
    /// its mail to port 2525. Run hands a job to Job.aspx, which calls it in a real
    /// request, and returns what it wrote.
    /// </summary>
    public class Site : MarshalByRefObject
    {
        private static Site _host;
        private static string _dir;

        /// <summary>
        /// The folder of Host.
        /// </summary>
        public static string Dir
        {
            get { return Host == null ? null : _dir; }
        }

        /// <summary>
        /// The site shared by the tests.
        /// </summary>
        public static Site Host
        {
            get
            {
                if (_host == null)
                {
                    _host = Create(out _dir);
                }
                return _host;
            }
        }

        /// <summary>
        /// A site of its own, for a test that changes its Web.config.
        /// </summary>
        public static Site Create(out string dir)
        {
            string _example = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(_example, "example")))
            {
                _example = Path.GetDirectoryName(_example.TrimEnd('/'));
            }
            _example = Path.Combine(_example, "example");
            dir = Path.Combine(Path.GetTempPath(), "ixdavia-site-" + Guid.NewGuid().ToString("N"));
            foreach (string _file in Directory.GetFiles(_example, "*", SearchOption.AllDirectories))
            {
                string _relative = _file.Substring(_example.Length + 1);
                if (!_relative.StartsWith("bin"))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, _relative)));
                    File.Copy(_file, Path.Combine(dir, _relative));
                }
            }
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            foreach (string _file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(_file, Path.Combine(dir, "bin", Path.GetFileName(_file)));
            }
            File.WriteAllText(Path.Combine(dir, "Job.aspx"), "<%@ Page Language=\"C#\" Inherits=\"IxdaVia.Tests.JobPage\" %>");
            string _config = Path.Combine(dir, "Web.config");
            File.WriteAllText(_config, File.ReadAllText(_config).Replace("</configuration>", "<system.net><mailSettings><smtp><network port=\"2525\" /></smtp></mailSettings></system.net></configuration>"));
            // Mono's file watcher is off, so that a test that changes Web.config doesn't restart
            // the site under its own request.
            Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
            return (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/", dir);
        }

        public string Get(string page, string query)
        {
            StringWriter _writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, _writer));
            return _writer.ToString();
        }

        public string Run(Func<Page, string> job, string query = "")
        {
            JobPage.Job = job;
            return Get("Job.aspx", query);
        }

        /// <summary>
        /// The message of what job throws.
        /// </summary>
        public static string Thrown(Action job)
        {
            try
            {
                job();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "nothing thrown";
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    public class JobPage : Page
    {
        public static Func<Page, string> Job;

        protected override void OnLoad(EventArgs e)
        {
            Response.Write(Job(this));
        }
    }
}
