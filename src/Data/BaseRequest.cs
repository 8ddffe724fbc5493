/*
 * Shared request fields (device id, app key, rnd for signing) and a response envelope: error code
 * and message, timings, an untyped body and an encrypted flag.
 */
namespace PrideVex.Data
{
    public class BaseRequest
    { 
        public string deviceId { get; set; } //设备id
        public string appKey { get; set; } //接口的应用标识key
        /// <summary>
        /// 签名字符串
        /// sign=MD5(appKey|rnd)
        /// </summary>
        public string rnd { get; set; } //签名字符串
    }

    public class BaseResponse { 
        public string errorCode;
        public string errorMessage;
        public string reqTime;
        public string costTime;
        public object body;//对象型
        public bool encrypted;
    }
}
