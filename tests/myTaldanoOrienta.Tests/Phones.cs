/*
 * Starts one local site for the whole "site" collection and points BASE_WEBSITE_URL at it, then
 * gives each test class a fresh Phone plus helpers to start the app and run commands. Parallel
 * runs are turned off for the assembly because the tests share that environment variable.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Device;
using WordPress;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace myTaldanoOrienta.Tests
{
    /// <summary>The WordPress stand-in on a free port of 127.0.0.1 with the tests' data, and BASE_WEBSITE_URL at it.</summary>
    public sealed class SiteFixture : IDisposable
    {
        public SiteFixture()
        {
            Url = FreeUrl();
            Site = Serve(Url);
            // The trailing slash matters, since the error test appends missing/ to the value it
            // reads back.
            Environment.SetEnvironmentVariable("BASE_WEBSITE_URL", Url + "/");
        }

        public string Url { get; }
        public Site Site { get; }

        public static Site Serve(string url) => new Site(url, Path.Combine(AppContext.BaseDirectory, "data"));

        public static string FreeUrl()
        {
            // Port 0 lets the OS pick a free port, and the listener is stopped at once so the site
            // can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}";
        }

        public void Dispose() => Site.Dispose();
    }

    [CollectionDefinition("site")]
    public sealed class SiteCollection : ICollectionFixture<SiteFixture> { }

    [Collection("site")]
    public abstract class PhoneTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test gets its own Phone.
        /// </summary>
        protected readonly Phone Phone = new Phone();

        /// <summary>The app started and settled on its home page.</summary>
        protected string Started()
        {
            Phone.Start();
            var home = Phone.Settle();
            Assert.StartsWith("== HomePage ==", home);
            return home;
        }

        protected string Do(params string[] lines)
        {
            // Returns only the screen after the last command, and an empty string when no commands
            // are given.
            var screen = "";
            foreach (var line in lines)
                screen = Phone.Do(line);
            return screen;
        }
    }
}
