// Stand-in for the member/coupon/shopping-card platform that PrideVex calls (the real service can't be had here):
// an HTTP server on 127.0.0.1 whose state lives in memory, seeded from seed.json. Every call must be signed (MD5 of
// the query text before "&sign=", unescaped, plus the app's secret) and, but for register, carry an access token it
// issued; every answer is HTTP 200 with the platform's envelope (errorCode "PUB-00000" on success, errorMessage, body).
// Start: dotnet run --project stubs/Platform -- <port> [seed.json]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Platform
{
    public class PlatformServer
    {
        private class PlatformError : Exception
        {
            public readonly string Code;
            public PlatformError(string code, string message) : base(message) { Code = code; }
        }

        private readonly JsonObject data;
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Dictionary<string, JsonObject> trades = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, Dictionary<string, decimal>> flows = new Dictionary<string, Dictionary<string, decimal>>();

        public PlatformServer(string seedFile)
        {
            data = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            new PlatformServer(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "seed.json")).Start(port);
            Console.WriteLine("platform stand-in listening on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on 127.0.0.1:port and answers one request at a time on a background thread.
        /// </summary>
        public void Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    try { Answer(listener.GetContext()); }
                    catch (HttpListenerException) { }
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext ctx)
        {
            JsonObject env = new JsonObject { ["errorCode"] = "PUB-00000", ["errorMessage"] = "成功" };
            try
            {
                env["body"] = Handle(ctx.Request);
            }
            catch (PlatformError e)
            {
                env["errorCode"] = e.Code;
                env["errorMessage"] = e.Message;
            }
            catch (Exception e)
            {
                env["errorCode"] = "PUB-99999";
                env["errorMessage"] = e.Message;
            }
            env["reqTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            env["encrypted"] = false;
            byte[] bytes = Encoding.UTF8.GetBytes(env.ToJsonString());
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private JsonNode Handle(HttpListenerRequest req)
        {
            string raw = req.RawUrl;
            int q = raw.IndexOf('?');
            string query = q < 0 ? "" : raw.Substring(q + 1);
            int s = query.IndexOf("&sign=", StringComparison.Ordinal);
            if (s < 0) throw new PlatformError("PUB-10001", "缺少签名");
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string pair in query.Substring(0, s).Split('&'))
            {
                int e = pair.IndexOf('=');
                if (e > 0) p.TryAdd(pair.Substring(0, e), Uri.UnescapeDataString(pair.Substring(e + 1)));
            }
            JsonNode app = data["apps"].AsArray().FirstOrDefault(a => (string)a["appKey"] == p.GetValueOrDefault("appKey"));
            string signed = Uri.UnescapeDataString(query.Substring(0, s)) + (app == null ? "" : (string)app["appSecret"]);
            if (app == null || Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(signed))) != query.Substring(s + 6).Split('&')[0])
                throw new PlatformError("PUB-10002", "签名错误");

            string[] seg = (q < 0 ? raw : raw.Substring(0, q)).Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            string arg;
            bool post = req.HttpMethod == "POST";
            if (post && Is(seg, "securities/devices/register", out arg))
            {
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                return new JsonObject { ["accessToken"] = token };
            }
            if (!tokens.Contains(p.GetValueOrDefault("accessToken") ?? req.Headers["X-AuthorizationToken"] ?? ""))
                throw new PlatformError("PUB-10003", "accessToken无效");

            JsonObject b = post ? JsonNode.Parse(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd()) as JsonObject : null;
            if (post && Is(seg, "card/inquiry/info", out arg)) return CardInquiry(b);
            if (!post && Is(seg, "member/simple/info", out arg)) return MemberSimple(p);
            if (!post && Is(seg, "coupon/sn/*", out arg)) return CouponItem(Find("coupons", "sn", arg, "优惠券不存在"));
            if (!post && Is(seg, "external/coupon/*/coupons", out arg)) return Coupons(arg, p);
            if (post && Is(seg, "coupon/writeBack", out arg))
                return WriteBack(b, new List<string[]> { new[] { (string)b["couponSn"], (string)b["verifyAmount"] } });
            if (post && Is(seg, "coupon/batchWriteBack", out arg))
                return WriteBack(b, (b["couponList"] ?? new JsonArray()).AsArray().Select(c => new[] { (string)c["couponSn"], (string)c["amount"] }).ToList());
            if (post && Is(seg, "external/credit/card/pos/scan", out arg)) return Sale(b);
            if (post && Is(seg, "external/credit/card/refund", out arg)) return Refund(b);
            if (!post && Is(seg, "external/credit/card/*/pay/status", out arg))
                return Trade(arg).DeepClone();
            if (!post && Is(seg, "external/credit/card/*/info", out arg))
                return Find("cards", "cardNo", arg, "购物卡不存在").DeepClone();
            throw new PlatformError("PUB-40400", "接口不存在");
        }

        /// <summary>
        /// Whether the path is /api/v3/ followed by pattern; a "*" segment matches any one segment, handed out as arg.
        /// </summary>
        private static bool Is(string[] seg, string pattern, out string arg)
        {
            string[] pat = ("api/v3/" + pattern).Split('/');
            arg = null;
            if (pat.Length != seg.Length) return false;
            for (int i = 0; i < pat.Length; i++)
            {
                if (pat[i] == "*") arg = seg[i];
                else if (pat[i] != seg[i]) return false;
            }
            return true;
        }

        private JsonNode Find(string list, string field, string value, string notFound)
        {
            return data[list].AsArray().FirstOrDefault(x => (string)x[field] == value) ?? throw new PlatformError("PUB-20001", notFound);
        }

        private static decimal Amount(JsonNode value)
        {
            decimal amount;
            if (value == null || !decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out amount))
                throw new PlatformError("PUB-20002", "金额格式错误");
            return amount;
        }

        private static string Yuan(decimal amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private JsonNode CardInquiry(JsonObject b)
        {
            string cardNo = (string)b["cardNo"];
            string type = (string)b["encrypteType"];
            if (type == "TYPE_BASE64")
            {
                try { cardNo = Encoding.UTF8.GetString(Convert.FromBase64String(cardNo ?? "")); }
                catch (FormatException) { throw new PlatformError("PUB-20003", "卡号解码失败"); }
            }
            else if (!string.IsNullOrEmpty(type))
            {
                throw new PlatformError("PUB-20004", "不支持的加密方式:" + type);
            }
            JsonNode m = Find("members", "cardNo", cardNo, "会员卡不存在");
            return new JsonObject
            {
                ["memberId"] = (string)m["id"], ["cardNo"] = (string)m["cardNo"], ["name"] = (string)m["name"],
                ["phone"] = (string)m["phone"], ["ewallet"] = (string)m["ewallet"], ["credit"] = (string)m["credit"],
                ["crmLevel"] = (string)m["level"], ["cardStatus"] = (string)m["cardStatus"]
            };
        }

        private JsonNode MemberSimple(Dictionary<string, string> p)
        {
            string field = new Dictionary<string, string> { ["mobile"] = "phone", ["cardNo"] = "cardNo", ["memberId"] = "id" }
                .GetValueOrDefault(p.GetValueOrDefault("type") ?? "") ?? throw new PlatformError("PUB-20005", "查询类型错误");
            JsonNode m = Find("members", field, p.GetValueOrDefault("value"), "会员不存在");
            return new JsonObject
            {
                ["id"] = (string)m["id"], ["cardNo"] = (string)m["cardNo"], ["name"] = (string)m["name"],
                ["phone"] = (string)m["phone"], ["trgewalletBalances"] = (string)m["ewallet"], ["credit"] = (string)m["credit"],
                ["crmVipcardStatus"] = int.Parse((string)m["cardStatus"]), ["level"] = (string)m["level"]
            };
        }

        private static JsonNode CouponItem(JsonNode c)
        {
            return new JsonObject
            {
                ["id"] = (string)c["id"], ["name"] = (string)c["name"], ["couponSn"] = (string)c["sn"],
                ["startDate"] = (string)c["startDate"], ["endDate"] = (string)c["endDate"], ["status"] = (int)c["status"],
                ["faceValue"] = (string)c["faceValue"],
                ["couponType"] = new JsonObject { ["id"] = (string)c["typeId"], ["name"] = (string)c["typeName"], ["discountWay"] = (string)c["discountWay"] }
            };
        }

        /// <summary>
        /// A member's coupons, kept to the comma lists couponStatus and couponTypeList where they are given.
        /// </summary>
        private JsonNode Coupons(string memberId, Dictionary<string, string> p)
        {
            Find("members", "id", memberId, "会员不存在");
            string[] status = p.GetValueOrDefault("couponStatus")?.Split(',');
            string[] types = p.GetValueOrDefault("couponTypeList")?.Split(',');
            return new JsonArray(data["coupons"].AsArray()
                .Where(c => (string)c["memberId"] == memberId
                    && (status == null || status.Contains(c["status"].ToString()))
                    && (types == null || types.Contains((string)c["typeId"])))
                .Select(CouponItem).ToArray());
        }

        /// <summary>
        /// VERIFY redeems every named coupon (all unused, else none) under flowNo, each for the smaller of its face value
        /// and the amount asked; CANCEL puts back the named ones recorded under oriFlowNo. items: coupon sn, amount asked.
        /// </summary>
        private JsonNode WriteBack(JsonObject b, List<string[]> items)
        {
            List<JsonNode> coupons = items.Select(i => Find("coupons", "sn", i[0], "优惠券不存在:" + i[0])).ToList();
            Dictionary<string, decimal> done;
            string type = (string)b["type"];
            if (type == "VERIFY")
            {
                string flowNo = (string)b["flowNo"];
                if (string.IsNullOrEmpty(flowNo) || flows.ContainsKey(flowNo)) throw new PlatformError("PUB-30001", "流水号为空或重复");
                JsonNode used = coupons.FirstOrDefault(c => (int)c["status"] != 1);
                if (used != null) throw new PlatformError("PUB-30002", "优惠券不可用:" + (string)used["sn"]);
                done = new Dictionary<string, decimal>();
                for (int i = 0; i < items.Count; i++)
                {
                    decimal face = Amount(coupons[i]["faceValue"]);
                    done[items[i][0]] = string.IsNullOrEmpty(items[i][1]) ? face : Math.Min(face, Amount(items[i][1]));
                    coupons[i]["status"] = 3;
                }
                flows[flowNo] = done;
            }
            else if (type == "CANCEL")
            {
                if (!flows.TryGetValue((string)b["oriFlowNo"] ?? "", out done) || items.Any(i => !done.ContainsKey(i[0])))
                    throw new PlatformError("PUB-30003", "原核销记录不存在");
                coupons.ForEach(c => c["status"] = 1);
            }
            else
            {
                throw new PlatformError("PUB-30004", "核销类型错误");
            }
            decimal total = items.Sum(i => done[i[0]]);
            if (type == "CANCEL") items.ForEach(i => done.Remove(i[0]));
            return new JsonObject
            {
                ["verifyAmount"] = (string)b["verifyAmount"], ["amount"] = Yuan(total),
                ["couponList"] = new JsonArray(coupons.Select(c => (JsonNode)new JsonObject
                {
                    ["couponId"] = (string)c["id"], ["couponSn"] = (string)c["sn"], ["couponName"] = (string)c["name"],
                    ["couponTypeId"] = (string)c["typeId"], ["couponTypeName"] = (string)c["typeName"]
                }).ToArray())
            };
        }

        private JsonNode Trade(string tradeNo)
        {
            return trades.GetValueOrDefault(tradeNo ?? "") ?? throw new PlatformError("PUB-40001", "交易不存在");
        }

        private JsonNode Sale(JsonObject b)
        {
            JsonNode card = Find("cards", "cardNo", (string)b["cardNo"], "购物卡不存在");
            decimal amount = Amount(b["tradeAmount"]);
            decimal balance = Amount(card["balance"]);
            if (amount <= 0) throw new PlatformError("PUB-40002", "交易金额错误");
            if (balance < amount) throw new PlatformError("PUB-40003", "余额不足");
            card["balance"] = Yuan(balance - amount);
            string tradeNo = "T" + (trades.Count + 1).ToString("D8");
            trades[tradeNo] = new JsonObject
            {
                ["tradeNo"] = tradeNo, ["outTradeNo"] = (string)b["outTradeNo"], ["cardNo"] = (string)card["cardNo"],
                ["tradeAmount"] = Yuan(amount), ["status"] = "PAID"
            };
            return new JsonObject
            {
                ["tradeNo"] = tradeNo, ["outTradeNo"] = (string)b["outTradeNo"], ["tradeAmount"] = Yuan(amount),
                ["balance"] = (string)card["balance"]
            };
        }

        private JsonNode Refund(JsonObject b)
        {
            JsonNode trade = Trade((string)b["tradeNo"]);
            if ((string)trade["cardNo"] != (string)b["cardNo"]) throw new PlatformError("PUB-40004", "卡号与交易不符");
            if ((string)trade["status"] != "PAID") throw new PlatformError("PUB-40005", "交易已退款");
            JsonNode card = Find("cards", "cardNo", (string)trade["cardNo"], "购物卡不存在");
            card["balance"] = Yuan(Amount(card["balance"]) + Amount(trade["tradeAmount"]));
            trade["status"] = "REFUNDED";
            return new JsonObject
            {
                ["tradeNo"] = (string)trade["tradeNo"], ["cardNo"] = (string)trade["cardNo"],
                ["refundAmount"] = (string)trade["tradeAmount"], ["balance"] = (string)card["balance"], ["status"] = "REFUNDED"
            };
        }
    }
}
