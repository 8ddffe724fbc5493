/*
 * Calls a remote member, coupon and card platform over HTTP for a point-of-sale caller and turns
 * its JSON replies into results. Each Proc_ method first gets its connection settings, either from
 * the request or from PosDBProc. It then registers for a fresh access token through GetAccessToken
 * and builds a query string of key=value pairs with the fixed keys in alphabetical order. It
 * appends an MD5 sign over that string plus the app secret and sends it with PostTrans_Json or
 * GetTrans. Replies are parsed into BaseResponse, only the error code PUB-00000 counts as success,
 * and the body is then handed back through the out parameter. Posting also changes process-wide
 * ServicePointManager settings, the TLS version and the certificate callback, as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonService.Utils.Common;
using System.Net;
using System.Net.Http;
using System.IO;
using PrideVex.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using PrideVex.DBProc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using CommonService;
using PrideVex.InnerData;
using RestSharp;

namespace PrideVex.Bussiness
{
    /// <summary>
    /// Stateless helper class: every member is static and it keeps no fields. The only state it
    /// shares is the process-wide ServicePointManager settings and the token row read and written
    /// through PosDBProc.
    /// </summary>
    public class PosBussiness
    {
        // Valid all https certificates. 对所有https的服务器证书做有效性检查。
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain,
            SslPolicyErrors errors)
        {
            // Installed as the RemoteCertificateValidationCallback by PostTrans_Json. A name
            // mismatch, a chain failure or a missing certificate makes errors non-zero, and the
            // TLS handshake is then refused.
            return errors == SslPolicyErrors.None; // 仅接受有效证书
        }

        /// <summary>
        /// 去掉URL中的查询参数，避免令牌写入日志
        /// </summary>
        private static string StripQuery(string url)
        {
            // Null and empty URLs pass through unchanged, so logging a missing URL does not throw
            // here.
            if (string.IsNullOrEmpty(url)) return url;
            // Everything from the first '?' on is dropped, e.g.
            // "/api/v3/coupon/writeBack?accessToken=t&sign=s" becomes "/api/v3/coupon/writeBack";
            // a URL without '?' comes back whole.
            return url.Split('?')[0];
        }

        /// <summary>
        /// 对URL路径中的单个片段进行编码
        /// </summary>
        private static string PathSegment(object value)
        {
            // Convert.ToString turns a null object into an empty string, and EscapeDataString then
            // percent-encodes reserved characters. An id such as "A/B 1" becomes "A%2FB%201", so
            // it cannot add extra path levels or start the query string.
            return Uri.EscapeDataString(Convert.ToString(value));
        }

        /// <summary>
        /// Posts JSON with RestSharp and an optional X-AuthorizationToken header, making a single
        /// attempt with no retry. Success is judged only by whether the reply body is non-empty,
        /// whatever the HTTP status.
        /// </summary>
        public static bool PostTrans_Json1(string url, string data, ref string response, string accessToken = "")
        {

            try
            {
                LogHelper.InfoInterface("接口发送 ", "[" + url + "]数据:" + data);
                var client = new RestClient(url);
                client.Timeout = -1;


                var request = new RestRequest(RestSharp.Method.POST);
                request.AddHeader("Content-Type", "application/json");
                if (!string.IsNullOrEmpty(accessToken))
                {
                    request.AddHeader("X-AuthorizationToken", accessToken);
                }
                // The JSON text is sent as the raw request body under the application/json
                // parameter name, matching the Content-Type header set above.
                request.AddParameter("application/json", data, ParameterType.RequestBody);
                // RestSharp's Execute reports transport failures on the response object instead of
                // throwing, so Content may simply be empty here.
                IRestResponse r1 = client.Execute(request);

                response = r1.Content;

                LogHelper.InfoInterface("接口接收 ", "[" + url + "]数据:" + response);
                // An empty body, whether from a failed transport or an empty reply, is the only
                // failure case outside the catch.
                if (string.IsNullOrEmpty(response))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // On an exception, response carries a readable error text instead of a reply, so
                // callers must test the return value before using response.
                response = "访问失败：" + ex.Message;
                LogHelper.InfoInterface("接口访问异常", "[" + url + "]数据:" + response);
                return false;
            }

        }
        /// <summary>
        /// Posts a UTF-8 JSON body with HttpWebRequest and a 60-second timeout and returns the
        /// trimmed reply text. On failure it returns false and puts a prefixed error message into
        /// response.
        /// </summary>
        public static bool PostTrans_Json(string url, string data, ref string response)
        {
            try
            {

                string WEB_TLS12 = ConfigUtils.GetConfigValue("WEB_TLS12");
                // When the WEB_TLS12 setting is "Y" the whole process is switched to TLS 1.2 only,
                // which affects every later ServicePointManager connection, not just this request.
                if (WEB_TLS12.Equals("Y")) System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                LogHelper.InfoInterface("接口发送 ", "[" + StripQuery(url) + "]数据:" + data);
                // The bytes are computed first so ContentLength is exact in bytes; one Chinese
                // character in the body counts as 3 bytes, not 1.
                byte[] bytes = Encoding.UTF8.GetBytes(data);
                // The callback is only installed for https URLs, but once set it stays in force
                // for all later TLS connections in the process.
                if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback =
                              new RemoteCertificateValidationCallback(CheckValidationResult);
                }
                // new Uri throws UriFormatException on a malformed URL, which the general catch
                // below reports as a failure.
                var client = WebRequest.Create(new Uri(url));
                client.Method = "POST";
                client.ContentType = "application/json";
                client.ContentLength = bytes.Length;
                // 60 * 1000 ms gives 60 seconds to wait for the response.
                client.Timeout = 60 * 1000;

                // The request stream must be written and closed before GetResponse is called, or
                // the request is not complete.
                using (Stream stream = client.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                // GetResponse throws WebException for non-success HTTP statuses as well as for
                // network faults, so a 4xx or 5xx reply lands in one of the catch blocks below.
                var reader = new StreamReader(client.GetResponse().GetResponseStream());
                // Trim removes surrounding whitespace and line breaks, so a whitespace-only reply
                // reaches callers as empty.
                string res = reader.ReadToEnd().Trim();
                response = res;

                LogHelper.InfoInterface("接口接收 ", "[" + StripQuery(url) + "]数据:" + response);

                // true only means an HTTP success reply was read; the caller still has to check
                // the business error code inside it.
                return true;
            }
            // Sent again only when no connection was made: after a timeout or a lost answer the platform may
            // already have taken the sale, refund or write-back.
            catch (WebException ex1) when ((ex1.InnerException as HttpRequestException)?.HttpRequestError == HttpRequestError.ConnectionError)
            {

                // The second attempt repeats the same URL and body once; if it fails too, the
                // method gives up.
                try
                {
                    // The resend has its own log label so a second attempt can be told apart from
                    // the first.
                    LogHelper.InfoInterface("接口异常再次发送 ", "[" + StripQuery(url) + "]数据:" + data);
                    byte[] bytes = Encoding.UTF8.GetBytes(data);
                    if (url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
                    {
                        ServicePointManager.ServerCertificateValidationCallback =
                                  new RemoteCertificateValidationCallback(CheckValidationResult);
                    }
                    var client = WebRequest.Create(new Uri(url));
                    client.Method = "POST";
                    client.ContentType = "application/json";
                    client.ContentLength = bytes.Length;
                    client.Timeout = 60 * 1000;

                    using (Stream stream = client.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    var reader = new StreamReader(client.GetResponse().GetResponseStream());
                    string res = reader.ReadToEnd().Trim();
                    response = res;
                    LogHelper.InfoInterface("接口异常再次接收 ", "数据:" + response);

                    return true;
                }
                catch (WebException ex2)
                {
                    // A WebException on the second attempt, such as another connection failure or
                    // an error status, ends with false and this message.
                    response = "接口网络再次访问异常：" + ex2.Message;
                    LogHelper.InfoInterface(response, "接口网络访问失败");
                    return false;
                }
                catch (Exception ex2)
                {
                    response = "接口再次访问异常：" + ex2.Message;
                    LogHelper.InfoInterface(response, "接口失败");
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception the filter above does not match ends here without a second
                // attempt, including an HTTP error status, a timeout or a malformed URL.
                response = "接口访问异常：" + ex.Message;
                LogHelper.InfoInterface(response, "接口失败");
                return false;
            }
        }

        /// <summary>
        /// Performs a GET with an 8-second timeout and gzip decoding, reading the body as UTF-8.
        /// Any WebException triggers one immediate retry. Exceptions of other types are not caught,
        /// so they reach the caller's own try block.
        /// </summary>
        public static bool GetTrans(string url, ref string response)
        {
            try
            {
                LogHelper.InfoInterface("接口发送 ", "[" + StripQuery(url) + "]");
                // The cast to HttpWebRequest holds for http and https URLs, which are the only
                // kind built in this class.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                request.Accept = "text/json,*/*;q=0.5";
                request.ContentType = "application/json";
                request.Headers.Add("Accept-Charset", "utf-8;q=0.7,*;q=0.7");
                request.Headers.Add("Accept-Encoding", "gzip, deflate, x-gzip, identity; q=0.9");             //添加gzip解压编码头
                // Only GZip is enabled for automatic decompression, so a gzipped reply is inflated
                // before the reader sees it.
                request.AutomaticDecompression = DecompressionMethods.GZip;
                // 8000 ms, far shorter than the 60 s used for POST, so a slow read fails sooner
                // and moves on to the retry.
                request.Timeout = 8000;

                if (request != null)
                {
                    // The response and its reader are both disposed here, which releases the
                    // connection before the method returns.
                    using (WebResponse wrsp = request.GetResponse())
                    {
                        using (StreamReader responseData = new StreamReader(wrsp.GetResponseStream(), Encoding.UTF8))
                        {
                            response = responseData.ReadToEnd();
                        }
                    }

                    LogHelper.InfoInterface("接口接收 ", "数据:" + response);
                    return true;
                }
            }
            catch (WebException ex1)
            {

                // Unlike the POST path, every WebException is resent once here: a timeout, an HTTP
                // error status or a connection fault.
                try
                {
                    LogHelper.InfoInterface("接口异常再次发送 ", "[" + StripQuery(url) + "]");
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Accept = "text/json,*/*;q=0.5";
                    request.ContentType = "application/json";
                    request.Headers.Add("Accept-Charset", "utf-8;q=0.7,*;q=0.7");
                    request.Headers.Add("Accept-Encoding", "gzip, deflate, x-gzip, identity; q=0.9");             //添加gzip解压编码头
                    request.AutomaticDecompression = DecompressionMethods.GZip;
                    request.Timeout = 8000;

                    if (request != null)
                    {
                        using (WebResponse wrsp = request.GetResponse())
                        {
                            using (StreamReader responseData = new StreamReader(wrsp.GetResponseStream(), Encoding.UTF8))
                            {
                                response = responseData.ReadToEnd();
                            }
                        }

                        LogHelper.InfoInterface("接口异常再次接收 ", "数据:" + response);
                        return true;
                    }
                }
                catch (WebException ex2)
                {
                    // On a second failure the WebException text replaces response, so callers that
                    // show response display that message.
                    response = ex2.Message;
                    LogHelper.Info("ALDARIO", "Get 1.1 发送URL err----" + ex2.Message);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 生成MD5签名字符串
        /// </summary>
        /// <param name="prestr">已排序要签名的字符串</param>
        /// <param name="key">密钥</param>
        /// <param name="_input_charset">编码</param>
        /// <returns></returns>
        public static string MD5Sign(string prestr, string key, string _input_charset)
        {
            StringBuilder sb = new StringBuilder(32);
            // The secret is appended directly with no separator, so the hash covers the sorted
            // string followed at once by the secret's characters. The caller must pass the string
            // already in its final order.
            prestr = prestr + key;
            MD5 md5 = new MD5CryptoServiceProvider();//创建MD5加密服务
            // The charset name is resolved through Encoding.GetEncoding; every caller in this
            // class passes "utf-8".
            byte[] t = md5.ComputeHash(Encoding.GetEncoding(_input_charset).GetBytes(prestr));//开始加密

            for (int i = 0; i < t.Length; i++)
            {
                // Each of the 16 digest bytes becomes two lowercase hex digits; 0x0A formats as
                // "a" and is padded to "0a", so the result has 32 characters.
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));//x:十六进制 2：不足两位前面补0
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成请求字符串
        /// </summary>
        /// <param name="paramsMap">请求参数字典</param>
        /// <returns></returns>
        private static string MakeRequestString(SortedDictionary<string, string> paramsMap)
        {
            // Joins key=value pairs with '&' in the dictionary's key order, e.g. {timestamp:"9",
            // appKey:"k", memo:""} gives "appKey=k&timestamp=9". Values are not URL-encoded.
            StringBuilder strBuilder = new StringBuilder();
            foreach (var key in paramsMap)
            {
                if (string.IsNullOrEmpty(key.Value))
                {
                    continue; //空值不参与验签  
                }
                else
                {
                    strBuilder.Append(key.Key + "=" + key.Value.ToString() + "&");
                }
            }

            //去掉最后一个字符“&”  
            int remove = strBuilder.Length;
            // The trailing '&' is stripped only when something was appended, so a map of all-empty
            // values yields "" instead of calling Remove(-1, 1).
            if (remove > 0) strBuilder.Remove(remove - 1, 1);

            return strBuilder.ToString();
        }
        /// <summary>
        /// 获得系统时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            // Counts whole seconds since the Unix epoch in UTC. Convert.ToInt64 rounds to the
            // nearest second, so 12.6 s gives "13".
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds).ToString();
        }
        public static string GetTimeStamp_old()
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // Same clock in milliseconds, 1000 times larger, e.g. 12.6 s gives "12600".
            return Convert.ToInt64(ts.TotalMilliseconds).ToString();
        }
        /// <summary>
        /// Returns the token stored for appkey when there is one; otherwise it registers the device
        /// and saves the new token. An empty return means failure, and _msg then holds the reason.
        /// </summary>
        public static string GetAccessToken(string appkey, out string _msg)
        {
            string accessToken = "";
            _msg = "";

            InterfaceParam interfaceParam;

            // If the lookup fails, the empty token is returned and _msg holds PosDBProc's message.
            bool blnRet = PosDBProc.GetTokenForDB(appkey, out interfaceParam, out _msg);
            if (!blnRet)
            {
                return accessToken;
            }
            // A non-empty Val5 is handed back as the token with no network call; no age or expiry
            // is checked here.
            if (!string.IsNullOrEmpty(interfaceParam.Val5))
            {
                return interfaceParam.Val5;
            }
            string timestamp = GetTimeStamp();
            // rnd is a fresh GUID on each call, so two registrations within the same second still
            // sign different strings.
            string rnd = Guid.NewGuid().ToString();
            // Keys are written in alphabetical order (appKey, body, deviceId, rnd, timestamp), the
            // same layout MakeRequestString produces. body is signed as the literal {}.
            string jconfig = "appKey=" + interfaceParam.Appkey + "&body={}&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(jconfig, interfaceParam.Appsecret, "utf-8");
            string strPostData = "";
            string response = string.Empty;
            string strUrl = interfaceParam.Url + "/api/v3/securities/devices/register";//url
            // The parameters travel in the query string and the POST body is empty. sign and
            // signType are appended after signing, so they are not part of the signed text.
            strUrl = strUrl + "?" + jconfig + "&sign=" + sign + "&signType=md5";//sign
            if (PostTrans_Json(strUrl, strPostData, ref response))
            {
                JObject body = null;
                try
                {
                    // A reply that is not JSON, such as an HTML error page, is reported in _msg
                    // instead of thrown.
                    body = JObject.Parse(response);
                }
                catch (Exception ex)
                {
                    _msg = "返回结果解析异常" + ex.Message;
                    LogHelper.Info("ALDARIO", "GetAccessToken", "GetAccessToken 1.3 err----" + _msg, "");
                    return accessToken;
                }
                string errorCode = body["errorCode"].ToString();
                string errorMessage = body["errorMessage"].ToString();
                // PUB-00000 is the one code treated as success; any other code comes back in _msg
                // as "code!message".
                if (errorCode.Equals("PUB-00000"))
                {
                    JToken token = body["body"];
                    accessToken = token["accessToken"].ToString();
                    // The new token is stored through PosDBProc. The save's message overwrites
                    // _msg, but the token is still returned.
                    PosDBProc.SaveTokenForDB(appkey, accessToken, out _msg);
                    return accessToken;
                }
                else
                {
                    _msg = errorCode + "!" + errorMessage;
                    LogHelper.Info("ALDARIO", "GetAccessToken", "GetAccessToken 1.3 err----" + errorMessage, "");
                    return accessToken;
                }
            }
            else
            {
                // On transport failure, response holds PostTrans_Json's error text, which becomes
                // _msg.
                _msg = response;
                return accessToken;
            }
        }

        /// <summary>
        /// Runs the same register exchange as the overload above, but with settings already in
        /// hand: it reads no stored token and saves none. Every Proc_ method calls this overload,
        /// so each of them sends a register request before its own request.
        /// </summary>
        public static string GetAccessToken(InterfaceParam interfaceParam, out string _msg)
        {
            string accessToken = "";
            _msg = "";
            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            string jconfig = "appKey=" + interfaceParam.Appkey + "&body={}&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(jconfig, interfaceParam.Appsecret, "utf-8");
            string strPostData = "";
            string response = string.Empty;
            string strUrl =  interfaceParam.Url + "/api/v3/securities/devices/register";//url
            strUrl = strUrl + "?" + jconfig + "&sign=" + sign + "&signType=md5";//sign
            if (PostTrans_Json(strUrl, strPostData, ref response))
            {
                JObject body = null;
                try
                {
                    body = JObject.Parse(response);
                }
                catch (Exception ex)
                {
                    _msg = "返回结果解析异常" + ex.Message;
                    LogHelper.Info("ALDARIO", "GetAccessToken", "GetAccessToken 1.3 err----" + _msg, "");
                    return accessToken;
                }
                string errorCode = body["errorCode"].ToString();
                string errorMessage = body["errorMessage"].ToString();
                if (errorCode.Equals("PUB-00000"))
                {
                    JToken token = body["body"];
                    // The token is returned as is; the callers sign it as the accessToken key of
                    // their query string.
                    accessToken = token["accessToken"].ToString();
                    return accessToken;
                }
                else
                {
                    // The error code and message are joined with '!', e.g. code "X-1" and message
                    // "m" give "X-1!m".
                    _msg = errorCode + "!" + errorMessage;
                    LogHelper.Info("ALDARIO", "GetAccessToken", "GetAccessToken 1.3 err----" + errorMessage, "");
                    return accessToken;
                }
            }
            else
            {
                _msg = response;
                return accessToken;
            }
        }
        /// <summary>
        /// Posts a card inquiry. req is flattened into the signed parameters and also sent as the
        /// compact JSON body. A successful reply body is converted to R_CardInquiryInfo; any
        /// failure returns false with msg set.
        /// </summary>
        public static bool Proc_CardInquiryInfo(P_Innner_Request reqObj, P_CardInquiryInfo req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            // Settings come from the database unless the caller supplied both Url and AppKey. In
            // that case Appsecret and Sktno are taken from reqObj as they are, even if empty.
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            // req's property values seed the sorted map, so they are signed together with the
            // fixed keys added below in one key order.
            SortedDictionary<string, string> paramsMap = CommonUtils.GetPropertyValue(req);

            // A fresh token is registered on every call; if that fails, msg already holds the
            // reason from GetAccessToken.
            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            // Add throws ArgumentException if the map already holds one of these keys. These lines
            // sit outside the try, so such an exception reaches the caller.
            paramsMap.Add("accessToken", accessToken);
            paramsMap.Add("appKey", interfaceParam.Appkey);
            // The body value is the same compact JSON that is posted below, so the signed text and
            // the sent body match.
            paramsMap.Add("body", CommonService.Utils.Common.JsonHelper.ToJson(req, Newtonsoft.Json.Formatting.None));
            paramsMap.Add("deviceId", interfaceParam.SKTNO);
            paramsMap.Add("rnd", rnd);
            paramsMap.Add("timestamp", timestamp);

            string querystring = MakeRequestString(paramsMap);
            // The sign is the MD5 of the ordered string plus the app secret, the same scheme
            // GetAccessToken uses.
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/card/inquiry/info";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (PostTrans_Json(strUrl, CommonService.Utils.Common.JsonHelper.ToJson(req, Newtonsoft.Json.Formatting.None), ref response))
                {
                    // An empty reply is rejected before parsing; PostTrans_Json's Trim makes a
                    // whitespace-only reply count as empty as well.
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }
                    
                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // t.body is serialized again and read back as R_CardInquiryInfo, turning the
                    // loosely typed body into the typed result.
                    R_CardInquiryInfo body = CommonService.Utils.Common.JsonHelper.FromJson<R_CardInquiryInfo>(CommonService.Utils.Common.JsonHelper.ToJson(t.body));
                    // A null result from that conversion is reported as a body parse failure
                    // instead of being returned as success.
                    if (body == null)
                    {
                        msg = "返回参数Body解析失败！";

                        return false;
                    }
                    res = body;

                }
                else
                {
                    // Here response holds PostTrans_Json's error text, which is passed on to the
                    // caller with a prefix.
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from sending, parsing and converting. Exceptions raised
                // before the try, in the settings lookup or while building the map, are not caught
                // here.
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            // Reached only after res was set from a PUB-00000 reply.
            return true;
        }
        /// <summary>
        /// Looks up a member with a signed GET. req's non-empty fields become part of the query
        /// string, and the reply body is converted to R_MemberSimpleInfo.
        /// </summary>
        public static bool Proc_MemberSimpleInfo(P_Innner_Request reqObj, P_MemberSimpleInfo req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }
            SortedDictionary<string, string> paramsMap = CommonUtils.GetPropertyValue(req);
            // request holds req's fields already joined with '&'. Below it is spliced in between
            // appKey and deviceId instead of being merged into one sorted map.
            string request = MakeRequestString(paramsMap);

            string accessToken = GetAccessToken(interfaceParam,out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            // The fixed keys are concatenated in alphabetical order, e.g.
            // "accessToken=t&appKey=k&<req fields>&deviceId=d&rnd=r&timestamp=s". The signed text
            // and the query that is sent are this same string.
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&" + request + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/member/simple/info";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                // GetTrans resends once after any WebException, so one lookup may reach the server
                // twice.
                if (GetTrans(strUrl, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }

                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The loosely typed body is serialized again and read back as the typed member
                    // result.
                    R_MemberSimpleInfo body = CommonService.Utils.Common.JsonHelper.FromJson<R_MemberSimpleInfo>(CommonService.Utils.Common.JsonHelper.ToJson(t.body));
                    if (body == null)
                    {
                        msg = "返回参数Body解析失败！";

                        return false;
                    }
                    res = body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fetches one coupon by its serial number, which goes into the URL path and not into the
        /// signed string. The reply body is returned without conversion.
        /// </summary>
        public static bool Proc_CouponSn(P_Innner_Request reqObj, P_CouponSn req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            string accessToken = GetAccessToken(interfaceParam,out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            // Only the fixed keys are signed here; the coupon serial reaches the server through
            // the path alone.
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                // PathSegment keeps characters such as '/' or '?' in the serial inside one path
                // segment.
                string strUrl = interfaceParam.Url + "/api/v3/coupon/sn/" + PathSegment(req.couponSn);//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (GetTrans(strUrl, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }
                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // res is the untyped body object from BaseResponse; callers must convert it
                    // themselves.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Lists a member's coupons with a signed GET. req's fields and the fixed keys are signed
        /// as one sorted map, memberId is placed in the path, and the reply body is returned as is.
        /// </summary>
        public static bool Proc_CouponList(P_Innner_Request reqObj, P_CouponList req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            SortedDictionary<string, string> paramsMap = CommonUtils.GetPropertyValue(req);

            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            // Same ordering rule as the card inquiry, but with no body key, because a GET sends no
            // request body.
            paramsMap.Add("accessToken", accessToken);
            paramsMap.Add("appKey", interfaceParam.Appkey);
            paramsMap.Add("deviceId", interfaceParam.SKTNO);
            paramsMap.Add("rnd", rnd);
            paramsMap.Add("timestamp", timestamp);

            string querystring = MakeRequestString(paramsMap);
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                //独立平台URL
                string strUrl = interfaceParam.Url + "/api/v3/external/coupon/" + PathSegment(req.memberId) + "/coupons";//url
                // A null memberId becomes an empty segment, giving ".../external/coupon//coupons".
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (GetTrans(strUrl, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }

                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The untyped body is returned as it came, with no conversion to a result
                    // type.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Posts a coupon write-back. The same JSON text is signed as the body key and sent as the
        /// POST payload, and the reply body is returned as is.
        /// </summary>
        public static bool Proc_CouponWriteBack(P_Innner_Request reqObj, P_CouponWriteBack req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            // The token comes first because accessToken leads the alphabetically ordered query
            // string.
            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            // body sits between appKey and deviceId to keep alphabetical order. The JSON text is
            // concatenated into the query without URL encoding.
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&body=" + CommonService.Utils.Common.JsonHelper.ToJson(req, true) + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                // ToJson(req, true) is called again with the same arguments, so the posted text
                // equals the signed body value.
                string strPostData = CommonService.Utils.Common.JsonHelper.ToJson(req, true);

                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/coupon/writeBack";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                // PostTrans_Json resends only after a connection error, so a false result after a
                // timeout leaves it unknown whether the write-back was applied.
                if (PostTrans_Json(strUrl, strPostData, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }

                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // On success the untyped body is returned without conversion.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Batch form of the coupon write-back: it signs and posts in the same way and sends to the
        /// batchWriteBack path.
        /// </summary>
        public static bool Proc_CouponBatchWriteBack(P_Innner_Request reqObj, P_CouponBatchWriteBack req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }
            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&body=" + CommonService.Utils.Common.JsonHelper.ToJson(req, true) + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string strPostData = CommonService.Utils.Common.JsonHelper.ToJson(req, true);

                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/coupon/batchWriteBack";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                // As with the single write-back, a timeout here is reported as failure and is not
                // sent again.
                if (PostTrans_Json(strUrl, strPostData, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }
                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The untyped body is returned as it came back.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Posts to the credit/card/pos/scan endpoint with the same signed-body pattern as the
        /// write-backs and returns the reply body as is.
        /// </summary>
        public static bool Proc_GWKSale(P_Innner_Request reqObj, P_GWKSale req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }
            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&body=" + CommonService.Utils.Common.JsonHelper.ToJson(req, true) + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                // The posted text is the same serialization that was signed as the body key.
                string strPostData = CommonService.Utils.Common.JsonHelper.ToJson(req, true);

                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/external/credit/card/pos/scan";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (PostTrans_Json(strUrl, strPostData, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }
                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The untyped body is returned without conversion.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Posts to the credit/card/refund endpoint with the same signed-body pattern and returns
        /// the reply body as is. A lost reply leaves false and a transport message in msg.
        /// </summary>
        public static bool Proc_GWKRefund(P_Innner_Request reqObj, P_GWKRefund req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            string querystring = "accessToken=" + accessToken + "&appKey=" + interfaceParam.Appkey + "&body=" + CommonService.Utils.Common.JsonHelper.ToJson(req, true) + "&deviceId=" + interfaceParam.SKTNO + "&rnd=" + rnd + "&timestamp=" + timestamp;
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                // The posted refund JSON equals the signed body text, because both come from the
                // same ToJson call.
                string strPostData = CommonService.Utils.Common.JsonHelper.ToJson(req, true);

                string response = string.Empty;
                string strUrl = interfaceParam.Url + "/api/v3/external/credit/card/refund";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (PostTrans_Json(strUrl, strPostData, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }
                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The untyped body is returned without conversion.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the pay status of one trade with a signed GET. req's fields and the fixed keys are
        /// signed as one sorted map, and tradeNo is escaped into the path.
        /// </summary>
        public static bool Proc_GWKQuery(P_Innner_Request reqObj, P_GWKQuery req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            SortedDictionary<string, string> paramsMap = CommonUtils.GetPropertyValue(req);

            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            paramsMap.Add("accessToken", accessToken);
            paramsMap.Add("appKey", interfaceParam.Appkey);
            paramsMap.Add("deviceId", interfaceParam.SKTNO);
            paramsMap.Add("rnd", rnd);
            paramsMap.Add("timestamp", timestamp);

            string querystring = MakeRequestString(paramsMap);
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                // A null tradeNo yields an empty segment, giving ".../credit/card//pay/status".
                string strUrl = interfaceParam.Url + "/api/v3/external/credit/card/"+PathSegment(req.tradeNo)+"/pay/status";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (GetTrans(strUrl, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }

                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    // The untyped status body is returned as it came.
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fetches card information by card number with the same signed-GET pattern as the
        /// pay-status query, with cardNo escaped into the path. The reply body is returned as is.
        /// </summary>
        public static bool Proc_GWKInfo(P_Innner_Request reqObj, P_GWKInfo req, out object res, out string msg)
        {
            msg = null;
            res = null;
            bool blnRet = true;

            InterfaceParam interfaceParam = null;
            if (string.IsNullOrEmpty(reqObj.Url) || string.IsNullOrEmpty(reqObj.AppKey))
            {
                blnRet = PosDBProc.GetInterfaceParam(reqObj.InterfaceId, reqObj.StoreId, reqObj.Sktno, out interfaceParam, out msg);
                if (!blnRet) return false;
            }
            else
            {
                interfaceParam = new InterfaceParam() { Appkey = reqObj.AppKey, Appsecret = reqObj.Appsecret, Url = reqObj.Url, SKTNO = reqObj.Sktno };
            }

            SortedDictionary<string, string> paramsMap = CommonUtils.GetPropertyValue(req);

            string accessToken = GetAccessToken(interfaceParam, out msg);
            if (string.IsNullOrEmpty(accessToken))
            {
                return false;
            }

            string timestamp = GetTimeStamp();
            string rnd = Guid.NewGuid().ToString();
            paramsMap.Add("accessToken", accessToken);
            paramsMap.Add("appKey", interfaceParam.Appkey);
            paramsMap.Add("deviceId", interfaceParam.SKTNO);
            paramsMap.Add("rnd", rnd);
            paramsMap.Add("timestamp", timestamp);

            string querystring = MakeRequestString(paramsMap);
            string sign = MD5Sign(querystring, interfaceParam.Appsecret, "utf-8");
            try
            {
                string response = string.Empty;
                // A cardNo such as "12 34" becomes "12%2034", giving
                // ".../credit/card/12%2034/info".
                string strUrl = interfaceParam.Url + "/api/v3/external/credit/card/" + PathSegment(req.cardNo) + "/info";//url
                strUrl = strUrl + "?" + querystring + "&sign=" + sign + "&signType=md5";//sign
                if (GetTrans(strUrl, ref response))
                {
                    if (string.IsNullOrEmpty(response))
                    {
                        msg = "接口调用失败!";
                        return false;
                    }

                    BaseResponse t = CommonService.Utils.Common.JsonHelper.FromJson<BaseResponse>(response);
                    if (t.errorCode != "PUB-00000")
                    {
                        msg = t.errorCode + "!" + t.errorMessage;
                        return false;
                    }
                    res = t.body;

                }
                else
                {
                    msg = "调用失败!" + response;
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = "接口处理异常!" + ex.Message;
                return false;
            }
            // Reached only after res was set from a PUB-00000 reply.
            return true;
        }
    }
}
