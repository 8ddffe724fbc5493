using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Platform;

namespace PrideVex.Tests
{
    /// <summary>
    /// The platform stand-in (stubs/Platform), started once a run on a free loopback port with its own seed file.
    /// </summary>
    public static class TestPlatform
    {
        public const string AppKey = "POS-APP-01";
        public const string Secret = "c2a9f3e1b7d44e56";

        private static readonly Lazy<string> url = new Lazy<string>(() =>
        {
            int port = FreePort();
            new PlatformServer(Path.Combine(AppContext.BaseDirectory, "seed.json")).Start(port);
            return "http://127.0.0.1:" + port;
        });

        public static string Url
        {
            get { return url.Value; }
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The envelope a till sends, naming the stand-in and its app.
        /// </summary>
        public static JObject Request(object data, string tradeType = null, string secret = Secret)
        {
            return JObject.FromObject(new { Url, AppKey, Appsecret = secret, Sktno = "01", StoreId = "S1", TradeType = tradeType, Data = data });
        }
    }
}
