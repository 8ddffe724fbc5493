/*
 * Reads and writes rows of the POS_INTERFACE table, which holds each interface's app key, secret,
 * URL and spare VAL columns. GetInterfaceParam resolves settings for an interface, store and till,
 * prefers specific rows over rows marked -1, and caches what it finds. UpateInterfaceParam
 * rewrites VAL1 and VAL2 by interface id. GetTokenForDB and SaveTokenForDB keep a token in VAL5
 * and its save time in VAL6 on interface 13 for a given app key, and a read hands the token back
 * only while it is under an hour old. Each method reports success as a bool and errors through an
 * out message.
 */
using PrideVex.Data;
using PrideVex.InnerData;
using CommonService.Cache;
using System.Data;
using CommonService.Utils.Db;
using System.Text;
using System;
using System.Globalization;

namespace PrideVex.DBProc
{
    public class PosDBProc
    {

        #region  接口信息获取及更新
        /// <summary>
        /// Reads interface settings for one id, store and till number. A hit is cached for 240 under
        /// the key "id&amp;fdbh&amp;sktno".
        /// </summary>
        public static bool GetInterfaceParam(string id, string fdbh,string sktno, out InterfaceParam res, out string msg)
        {
            msg = string.Empty;
            res = null;
            // An empty id, or one that parses to zero or less, falls back to interface 16; e.g. id
            // "0" becomes "16" in both the cache key and the query.
            if (string.IsNullOrEmpty(id) || !(int.Parse(id) > 0))
            {
                id = "16";
            }
            res = CacheProc.GetCache<InterfaceParam>("GetInterfaceParam", new string[] { id + "&" + fdbh + "&" + sktno }); //缓存取数  
            if (res != null)
            {
                return true;
            }
            int interfaceId = int.Parse(id);
            StringBuilder sb = new StringBuilder();
            try
            {
                object parms = new object();
                sb.Append("select ID,NAME,APPKEY,APPSECRET,URL,VAL1,VAL2 from POS_INTERFACE WHERE ID=:ID ");
                // FDBH -1 marks a row shared by every store, so it matches alongside the caller's
                // own store.
                sb.Append(" AND(FDBH=:FDBH OR FDBH=-1)");
                // Without a till number any VAL2 qualifies; with one, VAL2 must equal it or the
                // shared value -1.
                if (!string.IsNullOrEmpty(sktno))
                {
                    sb.Append(" AND (VAL2=:SKTNO OR VAL2=:SKTNO1)");
                } 
                // The store's own row comes before an all-stores row, then the till's own before an all-tills row.
                sb.Append(" ORDER BY CASE WHEN FDBH=:FDBH THEN 0 ELSE 1 END, CASE WHEN VAL2=:SKTNO THEN 0 ELSE 1 END");
                // SKTNO is bound even when the till filter is skipped, because the ORDER BY above
                // still uses it.
                parms = new { ID = interfaceId, FDBH = fdbh, SKTNO = sktno, SKTNO1 = "-1" };
                DataTable dt = CommonService.Utils.Db.DbHelper.SelectAll(sb.ToString(), parms);
                
                // Only the first matching row is used.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The result takes NAME, URL, APPKEY and APPSECRET from the row, but the id
                    // and till number from the arguments.
                    res = new InterfaceParam();
                    res.Id = interfaceId;
                    res.Name = DbUtils.GetString(dt.Rows[0]["NAME"]);
                    res.Url = DbUtils.GetString(dt.Rows[0]["URL"]);
                    res.Appkey = DbUtils.GetString(dt.Rows[0]["APPKEY"]);
                    res.Appsecret = DbUtils.GetString(dt.Rows[0]["APPSECRET"]);
                    res.SKTNO = sktno;
                }
                else
                {
                    msg = "此接口参数未定义";
                    return false;
                }
                // Only found rows are cached, so an undefined interface is queried again on every
                // call.
                if (res != null)
                    CacheProc.AddCache("GetInterfaceParam", 240, res, new string[] { id + "&" + fdbh + "&" + sktno });//缓存jg存储 
            }
            catch (Exception ex)
            {
                msg = "查询接口参数异常:" + ex.Message;
                CommonService.LogHelper.Info(msg + ":" + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets VAL2 from dateTime and VAL1 from token, each only when non-empty, and adds the
        /// comma only when both are present; e.g. both given yields "set VAL2=:VAL2 ,VAL1=:VAL1".
        /// Returns true only when at least one row changed.
        /// </summary>
        public static bool UpateInterfaceParam(int id, string token, string dateTime, out string msg)
        {
            msg = string.Empty;
            StringBuilder sb = new StringBuilder();
            try
            {
                object parms = new object();
                sb.Append(" update POS_INTERFACE set ");
                if (!string.IsNullOrEmpty(dateTime))
                {
                    sb.Append(" VAL2=:VAL2 ");
                }
                if (!string.IsNullOrEmpty(token))
                {
                    sb.Append(string.IsNullOrEmpty(dateTime) ? " VAL1=:VAL1" : " ,VAL1=:VAL1");
                }
                sb.Append(" WHERE ID= :ID");
                parms = new { VAL1 = token, VAL2 = dateTime, ID = id };
                int rowCount = DbHelper.InsertOrUpdateSqlWithTran(sb.ToString(), parms);
                if (rowCount > 0)
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                msg = "token更新异常:" + ex.Message;
                CommonService.LogHelper.Info(msg + ":" + ex.Message);
                return false;
            }
        }
        #endregion


        /// <summary>
        /// Reads interface 13 for this app key and returns every column. The stored token goes into
        /// Val5 only when it is non-empty and VAL6 shows it was saved within the last hour;
        /// otherwise Val5 stays unset and the method still returns true.
        /// </summary>
        public static bool GetTokenForDB(string appkey, out InterfaceParam res, out string msg)
        {
            msg = string.Empty;
            res = null;
            StringBuilder sb = new StringBuilder();
            try
            {
                object parms = new object();
                sb.Append("select ID,NAME,APPKEY,APPSECRET,URL,VAL1,VAL2,VAL3,VAL4,VAL5,VAL6 from POS_INTERFACE WHERE ID=:ID ");
                sb.Append(" AND APPKEY=:APPKEY ");
                parms = new { ID = 13, APPKEY = appkey }; 
                DataTable dt = CommonService.Utils.Db.DbHelper.SelectAll(sb.ToString(), parms);
                if (dt != null && dt.Rows.Count > 0)
                {
                    res = new InterfaceParam();
                    res.Id = DbUtils.GetInt(dt.Rows[0]["ID"]);
                    res.Name = DbUtils.GetString(dt.Rows[0]["NAME"]); 
                    res.Url = DbUtils.GetString(dt.Rows[0]["URL"]);
                    res.Appkey = DbUtils.GetString(dt.Rows[0]["APPKEY"]);
                    res.Appsecret = DbUtils.GetString(dt.Rows[0]["APPSECRET"]);
                    res.Val1 = DbUtils.GetString(dt.Rows[0]["VAL1"]);
                    res.Val2 = DbUtils.GetString(dt.Rows[0]["VAL2"]);
                    res.Val3 = DbUtils.GetString(dt.Rows[0]["VAL3"]);
                    res.Val4 = DbUtils.GetString(dt.Rows[0]["VAL4"]);  
                    var token= DbUtils.GetString(dt.Rows[0]["VAL5"]); 
                    res.Val6 = DbUtils.GetString(dt.Rows[0]["VAL6"]);
                    // The pattern matches the text SaveTokenForDB writes into VAL6.
                    DateTimeFormatInfo format = new DateTimeFormatInfo();
                    format.ShortDatePattern = "yyyy-MM-dd HH:mm:ss";
                    var cutoffDateTime = System.DateTime.Now.AddHours(-1); //缓存超时时间，1个小时
                    DateTime tokenDateTime;
                    try {
                        tokenDateTime = Convert.ToDateTime(res.Val6, format);
                    } catch (Exception) {
                        // An unreadable VAL6 is set equal to the cutoff, and because the check
                        // below needs a strictly later time, the token is then withheld.
                        tokenDateTime = cutoffDateTime; // 缓存转换异常
                    }
                    // Example: a token saved 30 minutes ago is after the cutoff, so it is
                    // returned; one saved 90 minutes ago is not.
                    if (!string.IsNullOrEmpty(token) && DateTime.Compare(tokenDateTime, cutoffDateTime) > 0) {// 时间较新的情况
                            res.Val5 = token;
                    }

                }
                else
                {
                    msg = "此接口参数未定义";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "查询接口参数异常:" + ex.Message; 
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the token into VAL5 and the current local time as yyyy-MM-dd HH:mm:ss into VAL6,
        /// the pair GetTokenForDB reads back. Succeeds only when exactly one row is updated; zero
        /// or several rows return false with msg left empty.
        /// </summary>
        public static bool SaveTokenForDB(string appkey, string token, out string msg)
        {
            msg = string.Empty;
            StringBuilder sb = new StringBuilder(); 
            try
            {
                object parms = new object();  
                sb.Append(" update POS_INTERFACE set VAL5=:VAL5,VAL6=:VAL6 ");
                sb.Append(" WHERE ID=:ID AND APPKEY=:APPKEY");
                parms = new {  ID = 13, APPKEY = appkey , VAL5 = token, VAL6=System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }; 
                int rowCount = DbHelper.InsertOrUpdateSqlWithTran(sb.ToString(), parms);
                if (rowCount != 1)
                    return false;

            }
            catch (Exception ex)
            {
                msg = "接口参数更新异常:" + ex.Message;
                return false;
            }
            return true;
        }
    }
}
