/*
 * Tests PosDBProc's handling of POS_INTERFACE rows: choosing settings by interface id, store and
 * till, storing a token with its time, and handing out a saved token only while it is recent. Each
 * test adds its rows through TestDb before calling the method under test.
 */
using System;
using PrideVex.Data;
using PrideVex.DBProc;
using Xunit;

namespace PrideVex.Tests
{
    public class PosDBProcTests
    {
        /// <summary>
        /// The cases show the order: an exact store and till row wins, then the store's row with
        /// till -1, then the -1/-1 row. Rows for id 23 go in least specific first, so S1/02 getting
        /// the store row does not follow insertion order.
        /// </summary>
        [Fact]
        public void GetInterfaceParam_PicksEachStoresRowThenFallsBackToAnyStoreAndTill()
        {
            TestDb.AddRow(21, "S1", "01", "http://store-s1");
            TestDb.AddRow(21, "S2", "01", "http://store-s2");
            TestDb.AddRow(21, "-1", "-1", "http://any-store");
            InterfaceParam res;
            string msg;

            Assert.True(PosDBProc.GetInterfaceParam("21", "S1", "01", out res, out msg));
            Assert.Equal("http://store-s1", res.Url);
            Assert.Equal("01", res.SKTNO);
            Assert.True(PosDBProc.GetInterfaceParam("21", "S2", "01", out res, out msg));
            Assert.Equal("http://store-s2", res.Url);

            Assert.True(PosDBProc.GetInterfaceParam("21", "S9", "02", out res, out msg));
            Assert.Equal("http://any-store", res.Url);

            TestDb.AddRow(23, "-1", "-1", "http://any-store");
            TestDb.AddRow(23, "S1", "-1", "http://store-s1");
            TestDb.AddRow(23, "S1", "01", "http://store-s1-till-01");
            Assert.True(PosDBProc.GetInterfaceParam("23", "S1", "02", out res, out msg));
            Assert.Equal("http://store-s1", res.Url);
            Assert.True(PosDBProc.GetInterfaceParam("23", "S1", "01", out res, out msg));
            Assert.Equal("http://store-s1-till-01", res.Url);

            // An id with no row fails; the -1 fallback never reaches rows of another id.
            Assert.False(PosDBProc.GetInterfaceParam("22", "S1", "01", out res, out msg));
            Assert.Equal("此接口参数未定义", msg);
        }

        [Fact]
        public void UpateInterfaceParam_WritesTokenAndTime_FailsWhenBothEmpty()
        {
            TestDb.AddRow(31, "S1", "01", "http://x");
            string msg;

            Assert.True(PosDBProc.UpateInterfaceParam(31, "tokenA", "2026-12-14 10:00:00", out msg));
            Assert.Equal("tokenA", TestDb.Exec("select VAL1 from POS_INTERFACE where ID=31"));
            Assert.Equal("2026-12-14 10:00:00", TestDb.Exec("select VAL2 from POS_INTERFACE where ID=31"));

            // An empty token together with an empty time is refused with an error text.
            Assert.False(PosDBProc.UpateInterfaceParam(31, "", "", out msg));
            Assert.StartsWith("token更新异常:", msg);

            // This test adds no row 32; that failure is expected with an empty msg, unlike the
            // refusal above.
            Assert.False(PosDBProc.UpateInterfaceParam(32, "tokenB", null, out msg));
            Assert.Equal("", msg);
        }

        [Fact]
        public void GetTokenForDB_HandsOutTokenOnlyWhenSavedWithinAnHour()
        {
            // VAL6 holds a local time in this format; ten minutes old lies inside the hour, two
            // hours old does not.
            string now = DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss");
            string old = DateTime.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss");
            foreach (var row in new[] { new[] { "K_FRESH", now }, new[] { "K_STALE", old }, new[] { "K_BAD", "not a time" } })
            {
                TestDb.Exec("insert into POS_INTERFACE (ID,APPKEY,VAL5,VAL6) values (13,$p0,$p1,$p2)", row[0], "token-" + row[0], row[1]);
            }
            InterfaceParam res;
            string msg;

            Assert.True(PosDBProc.GetTokenForDB("K_FRESH", out res, out msg));
            Assert.Equal("token-K_FRESH", res.Val5);
            // A stale or unparsable time still returns true, but Val5 comes back null; only a
            // missing key returns false.
            Assert.True(PosDBProc.GetTokenForDB("K_STALE", out res, out msg));
            Assert.Null(res.Val5);
            Assert.True(PosDBProc.GetTokenForDB("K_BAD", out res, out msg));
            Assert.Null(res.Val5);

            Assert.False(PosDBProc.GetTokenForDB("K_NONE", out res, out msg));
            Assert.Equal("此接口参数未定义", msg);
        }
    }
}
