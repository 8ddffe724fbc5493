/*
 * Checks that PosProc entry points return false with the expected message on each failure path:
 * unreadable requests, an interface with no settings row, a wrong signing secret, platform
 * refusals, a success answer with no body, and a sale whose answer never arrives. The last two
 * tests point the request's Url at a listener they build, so the reply can be shaped exactly.
 * Platform refusals are expected as its errorCode, "!", then its errorMessage.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonService.PubData;
using Newtonsoft.Json.Linq;
using PrideVex.Proc;
using Xunit;

namespace PrideVex.Tests
{
    /// <summary>
    /// The error paths the jobs rest on.
    /// </summary>
    public class ErrorPathTests
    {
        [Fact]
        public void RequestsThatCannotBeRead_AreRefused()
        {
            object res;
            string msg;
            MsgInfo info;
            // General takes raw text, so text that is not JSON fails at parsing and comes back as
            // an E2001 MsgInfo rather than a plain string.
            Assert.False(PosProc.General("not json", out res, out info));
            Assert.Equal("E2001", info.Code);
            Assert.Equal("入参转化失败！", info.Message);

            // A null payload is expected to give the same text General gives for unparsable input,
            // and a bare string payload a different one.
            Assert.False(PosProc.Proc_GWKInfo(TestPlatform.Request(null), out res, out msg));
            Assert.Equal("入参转化失败！", msg);

            Assert.False(PosProc.Proc_GWKInfo(TestPlatform.Request("GWK0001"), out res, out msg));
            Assert.Equal("入参转化异常！", msg);
        }

        [Fact]
        public void MissingSettingsAndWrongSecret_AreRefused()
        {
            object res;
            string msg;
            // Deleting row 77 first means no earlier test has left settings for it, so the refusal
            // must come from the settings lookup; PosDBProcTests expects the same text for an
            // unknown id.
            TestDb.Exec("delete from POS_INTERFACE where ID=77");
            JObject req = JObject.FromObject(new { InterfaceId = "77", StoreId = "S1", Sktno = "01", Data = new { cardNo = "GWK0001" } });
            Assert.False(PosProc.Proc_GWKInfo(req, out res, out msg));
            Assert.Equal("此接口参数未定义", msg);

            // The expected text is the code and message PlatformServer.Handle throws when the sign
            // does not match the MD5 made with the app's secret.
            Assert.False(PosProc.Proc_GWKInfo(TestPlatform.Request(new { cardNo = "GWK0001" }, secret: "wrong"), out res, out msg));
            Assert.Equal("PUB-10002!签名错误", msg);
        }

        [Fact]
        public void PlatformRefusals_ReachMsgAsCodeAndMessage()
        {
            object res;
            string msg;
            // Relies on the seeded card GWK0002 holding less than 100.00.
            Assert.False(PosProc.Proc_GWKSale(TestPlatform.Request(new { cardNo = "GWK0002", tradeAmount = "100.00", outTradeNo = "S1-01-0009" }), out res, out msg));
            Assert.Equal("PUB-40003!余额不足", msg);

            Assert.False(PosProc.Proc_CouponWriteBack(TestPlatform.Request(new { type = "VERIFY", couponSn = "CP0003", flowNo = "F-USED" }), out res, out msg));
            Assert.Equal("PUB-30002!优惠券不可用:CP0003", msg);
        }

        [Fact]
        public void SuccessWithoutBody_IsABodyParseFailure()
        {
            // Answers two requests and then stops: a path ending in /register gets accessToken t1,
            // any other gets PUB-00000 with body null, so the inquiry must fail on the body
            // instead of reporting success.
            int port = TestPlatform.FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body = ctx.Request.Url.AbsolutePath.EndsWith("/register") ? "{\"accessToken\":\"t1\"}" : "null";
                    byte[] bytes = Encoding.UTF8.GetBytes("{\"errorCode\":\"PUB-00000\",\"errorMessage\":\"\",\"body\":" + body + "}");
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            JObject req = TestPlatform.Request(new { cardNo = "8800001001" });
            req["Url"] = "http://127.0.0.1:" + port;
            object res;
            string msg;
            Assert.False(PosProc.Proc_CardInquiryInfo(req, out res, out msg));
            Assert.Equal("返回参数Body解析失败！", msg);
            listener.Stop();
        }

        [Fact]
        public void SaleWhoseAnswerIsLost_IsNotSentAgain()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint; a raw socket
            // lets the test close the connection without sending any HTTP answer.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int sales = 0;
            Task.Run(() =>
            {
                while (true)
                {
                    using (Socket s = server.AcceptSocket())
                    {
                        byte[] buf = new byte[8192];
                        string head = "";
                        while (!head.Contains("\r\n\r\n")) head += Encoding.UTF8.GetString(buf, 0, s.Receive(buf));
                        if (!head.Contains("/register"))
                        {
                            Interlocked.Increment(ref sales); // the platform takes the sale, then the line drops before it answers
                            continue;
                        }
                        string body = "{\"errorCode\":\"PUB-00000\",\"errorMessage\":\"\",\"body\":{\"accessToken\":\"t1\"}}";
                        s.Send(Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n" + body));
                    }
                }
            });
            JObject req = TestPlatform.Request(new { cardNo = "GWK0001", tradeAmount = "10.00", outTradeNo = "S1-01-0020" });
            req["Url"] = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
            object res;
            string msg;
            Assert.False(PosProc.Proc_GWKSale(req, out res, out msg));
            // One sale reached the socket, so a lost answer must make Proc_GWKSale fail without
            // sending the sale again.
            Assert.Equal(1, sales);
            server.Stop();
        }
    }
}
