/*
 * Drives each till job through PosProc's static entry points and checks the answers against the
 * seeded platform data and the SQLite table. Most tests build an envelope with
 * TestPlatform.Request and go through Call, which asserts success and turns the result into a
 * JToken. Coupon and gift-card tests change shared state, such as coupon status and card balance.
 * Later checks therefore read status back or compare against a balance taken at the start, rather
 * than a fixed seed value. General is also driven through its string entry, where TradeType picks
 * the operation.
 */
using System;
using System.Linq;
using System.Text;
using CommonService.PubData;
using Newtonsoft.Json.Linq;
using PrideVex.Bussiness;
using PrideVex.Data;
using PrideVex.InnerData;
using PrideVex.Proc;
using Xunit;

namespace PrideVex.Tests
{
    /// <summary>
    /// One test a job, through PosProc as the till layer calls it, against the platform stand-in.
    /// </summary>
    public class PosProcJobTests
    {
        /// <summary>
        /// Matches the shape of the PosProc.Proc_* methods, so Call can take any of them as a
        /// method group.
        /// </summary>
        private delegate bool Proc(object reqObj, out object resObj, out string msg);

        /// <summary>
        /// Fails the test with the job's own message when the job returns false, and otherwise
        /// serializes whatever result type came back so callers can read fields by name.
        /// </summary>
        private static JToken Call(Proc proc, object data)
        {
            object res;
            string msg;
            Assert.True(proc(TestPlatform.Request(data), out res, out msg), msg);
            return JToken.FromObject(res);
        }

        /// <summary>
        /// Reads a coupon's status as a number after a write-back so the effect can be checked
        /// through the public job and not the platform's internals.
        /// </summary>
        private static int CouponStatus(string sn)
        {
            return (int)Call(PosProc.Proc_CouponSn, new { couponSn = sn })["status"];
        }

        [Fact]
        public void CardInquiryInfo_FindsMemberByBase64CardNo()
        {
            object res;
            string msg;
            // The card number is sent Base64-encoded and flagged as TYPE_BASE64, so the job must
            // decode it before the lookup succeeds.
            var data = new { cardNo = Convert.ToBase64String(Encoding.UTF8.GetBytes("8800001001")), encrypteType = "TYPE_BASE64" };
            Assert.True(PosProc.Proc_CardInquiryInfo(TestPlatform.Request(data), out res, out msg), msg);
            R_CardInquiryInfo card = (R_CardInquiryInfo)res;
            Assert.Equal("M1001", card.memberId);
            Assert.Equal("李明", card.name);
            Assert.Equal("120.50", card.ewallet);
        }

        [Fact]
        public void MemberSimpleInfo_WithSettingsFromPosInterface()
        {
            // Row 16 holds the URL, key and secret for store S1, till 01. The request below
            // carries none of them, so the job can only succeed if it reads them from this row.
            TestDb.AddRow(16, "S1", "01", TestPlatform.Url, TestPlatform.AppKey, TestPlatform.Secret);
            JObject req = JObject.FromObject(new { InterfaceId = "16", StoreId = "S1", Sktno = "01", Data = new { type = "mobile", value = "13800001002" } });
            object res;
            string msg;
            Assert.True(PosProc.Proc_MemberSimpleInfo(req, out res, out msg), msg);
            R_MemberSimpleInfo member = (R_MemberSimpleInfo)res;
            Assert.Equal("8800001002", member.cardNo);
            Assert.Equal("M1002", member.id);
            Assert.Equal(1, member.crmVipcardStatus);
        }

        [Fact]
        public void CouponSn_AnswersTheCoupon()
        {
            JToken coupon = Call(PosProc.Proc_CouponSn, new { couponSn = "CP0002" });
            Assert.Equal("50.00", (string)coupon["faceValue"]);
            Assert.Equal("折扣券", (string)coupon["couponType"]["name"]);
        }

        [Fact]
        public void CouponList_AnswersTheMembersCoupons()
        {
            JToken list = Call(PosProc.Proc_CouponList, new { memberId = "M1001" });
            Assert.Equal(new[] { "CP0001", "CP0002", "CP0003" }, list.Select(c => (string)c["couponSn"]));

            list = Call(PosProc.Proc_CouponList, new { memberId = "M1001", couponStatus = "1", couponTypeList = "T01,T09" });
            Assert.Equal(new[] { "CP0001" }, list.Select(c => (string)c["couponSn"]));
        }

        [Fact]
        public void CouponWriteBack_RedeemsThenReverses()
        {
            // A fresh flow number lets the cancel below name this exact redemption as its
            // oriFlowNo. The cancel then takes a distinct flow number of its own by adding "C".
            string flowNo = Guid.NewGuid().ToString("N");
            JToken verify = Call(PosProc.Proc_CouponWriteBack, new { type = "VERIFY", couponSn = "CP0001", verifyAmount = "15.00", flowNo });
            Assert.Equal("15.00", (string)verify["amount"]);
            // Status 3 after VERIFY and 1 again after CANCEL shows the reversal restores the
            // coupon.
            Assert.Equal(3, CouponStatus("CP0001"));

            JToken cancel = Call(PosProc.Proc_CouponWriteBack, new { type = "CANCEL", couponSn = "CP0001", oriFlowNo = flowNo, flowNo = flowNo + "C" });
            Assert.Equal("15.00", (string)cancel["amount"]);
            Assert.Equal(1, CouponStatus("CP0001"));
        }

        [Fact]
        public void CouponBatchWriteBack_RedeemsEveryCoupon()
        {
            // CP0004 is sent with no amount and CP0005 with 10.00, and the asserted total of 30.00
            // covers both coupons.
            var couponList = new[] { new { couponSn = "CP0004", amount = (string)null }, new { couponSn = "CP0005", amount = "10.00" } };
            JToken res = Call(PosProc.Proc_CouponBatchWriteBack, new { type = "VERIFY", flowNo = Guid.NewGuid().ToString("N"), couponList });
            Assert.Equal("30.00", (string)res["amount"]);
            Assert.Equal(2, res["couponList"].Count());
            Assert.Equal(3, CouponStatus("CP0004"));
            Assert.Equal(3, CouponStatus("CP0005"));
        }

        [Fact]
        public void GWKSale_Query_Refund_Query()
        {
            // Reading the balance first keeps the assertions independent of the seed value and of
            // the other test that also spends from GWK0001. For example, a balance of 100.00 must
            // become 11.20 after the sale and 100.00 after the refund.
            decimal before = (decimal)Call(PosProc.Proc_GWKInfo, new { cardNo = "GWK0001" })["balance"];

            JToken sale = Call(PosProc.Proc_GWKSale, new { cardNo = "GWK0001", tradeAmount = "88.80", outTradeNo = "S1-01-0001" });
            Assert.Equal(before - 88.80m, (decimal)sale["balance"]);
            string tradeNo = (string)sale["tradeNo"];
            Assert.Equal("PAID", (string)Call(PosProc.Proc_GWKQuery, new { tradeNo })["status"]);

            JToken refund = Call(PosProc.Proc_GWKRefund, new { cardNo = "GWK0001", tradeNo });
            Assert.Equal(before, (decimal)refund["balance"]);
            Assert.Equal("REFUNDED", (string)Call(PosProc.Proc_GWKQuery, new { tradeNo })["status"]);
        }

        [Fact]
        public void GWKInfo_AnswersBalanceAndStatus()
        {
            JToken card = Call(PosProc.Proc_GWKInfo, new { cardNo = "GWK0002" });
            Assert.Equal("30.00", (string)card["balance"]);
            Assert.Equal("1", (string)card["status"]);
        }

        [Fact]
        public void General_DispatchesByTradeType()
        {
            object res;
            MsgInfo info;
            decimal before = (decimal)Call(PosProc.Proc_GWKInfo, new { cardNo = "GWK0001" })["balance"];
            var sale = new { cardNo = "GWK0001", tradeAmount = "10.00", outTradeNo = "S1-01-0010" };
            // General takes the envelope as a string and returns an R_Innner_Resp in which
            // ReturnCode "0" marks success.
            Assert.True(PosProc.General(TestPlatform.Request(sale, CommonData.TRADETYPE_SALE).ToString(), out res, out info));
            R_Innner_Resp resp = (R_Innner_Resp)res;
            Assert.Equal("0", resp.ReturnCode);
            Assert.Equal(before - 10m, (decimal)Call(PosProc.Proc_GWKInfo, new { cardNo = "GWK0001" })["balance"]);

            string tradeNo = (string)JToken.FromObject(resp.Data)["tradeNo"];
            Assert.True(PosProc.General(TestPlatform.Request(new { tradeNo }, CommonData.TRADETYPE_QUERY).ToString(), out res, out info));
            Assert.Equal("PAID", (string)JToken.FromObject(((R_Innner_Resp)res).Data)["status"]);

            // A refund query for an unknown trade returns false with ReturnCode "-1". It carries
            // code E2001 and the platform's message.
            Assert.False(PosProc.General(TestPlatform.Request(new { tradeNo = "T-NONE" }, CommonData.TRADETYPE_REFUNDQUERY).ToString(), out res, out info));
            Assert.Equal("-1", ((R_Innner_Resp)res).ReturnCode);
            Assert.Equal("E2001", info.Code);
            Assert.Equal("PUB-40001!交易不存在", info.Message);

            // An unknown trade type and an empty one are both rejected with the same message
            // before any platform call.
            Assert.False(PosProc.General(TestPlatform.Request(sale, "VOID").ToString(), out res, out info));
            Assert.Equal("接口操作类型错误！", info.Message);
            Assert.False(PosProc.General(TestPlatform.Request(sale, "").ToString(), out res, out info));
            Assert.Equal("接口操作类型错误！", info.Message);
        }

        [Fact]
        public void GetAccessToken_RegistersWithRow13_ThenHandsOutTheSavedToken()
        {
            // Seeds row 13 with the app's credentials. GetAccessToken must then register and
            // return a 32-character lowercase hex token.
            TestDb.Exec("insert into POS_INTERFACE (ID,APPKEY,APPSECRET,URL) values (13,$p0,$p1,$p2)", TestPlatform.AppKey, TestPlatform.Secret, TestPlatform.Url);
            string msg;
            string token = PosBussiness.GetAccessToken(TestPlatform.AppKey, out msg);
            Assert.Matches("^[0-9a-f]{32}$", token);

            // The token is saved in VAL5 of row 13, and a second call hands back that saved value.
            Assert.Equal(token, TestDb.Exec("select VAL5 from POS_INTERFACE where ID=13 and APPKEY=$p0", TestPlatform.AppKey));
            Assert.Equal(token, PosBussiness.GetAccessToken(TestPlatform.AppKey, out msg));
        }

        [Fact]
        public void PostTrans_Json1_SendsTokenHeader_WithMD5SignAndTimeStamp()
        {
            // Pins a fixed digest for the inputs "a" and "bc", so any change in how the two parts
            // are joined or hashed fails here.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", PosBussiness.MD5Sign("a", "bc", "utf-8"));
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The timestamp must be Unix seconds, and it may differ from now by at most five
            // seconds.
            Assert.InRange(long.Parse(PosBussiness.GetTimeStamp()), now - 5, now + 5);

            string msg;
            string token = PosBussiness.GetAccessToken(new InterfaceParam { Url = TestPlatform.Url, Appkey = TestPlatform.AppKey, Appsecret = TestPlatform.Secret, SKTNO = "01" }, out msg);
            // The query keys are in alphabetical order, and the sign is MD5Sign over exactly this
            // query string with the secret.
            string query = "appKey=" + TestPlatform.AppKey + "&deviceId=01&rnd=r1&timestamp=" + PosBussiness.GetTimeStamp();
            string url = TestPlatform.Url + "/api/v3/card/inquiry/info?" + query + "&sign=" + PosBussiness.MD5Sign(query, TestPlatform.Secret, "utf-8");
            string response = null;
            Assert.True(PosBussiness.PostTrans_Json1(url, "{\"cardNo\":\"8800001002\"}", ref response, token));
            Assert.Equal("王芳", (string)JObject.Parse(response)["body"]["name"]);
        }

        [Fact]
        public void GetChannelType_MapsChannelsToWireCodes()
        {
            Assert.Equal("WECHAT", CommonData.GetChannelType(ChannelType.CT_WX));
            Assert.Equal("BANK", CommonData.GetChannelType(ChannelType.CT_BANK));
            Assert.Equal("YLEWM", CommonData.GetChannelType(ChannelType.CT_YLEWM));
            // An unset channel maps to an empty string rather than throwing.
            Assert.Equal("", CommonData.GetChannelType(default(ChannelType)));
        }
    }
}
