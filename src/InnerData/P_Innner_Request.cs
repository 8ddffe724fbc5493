/*
 * Common request envelope that every PosProc entry parses first. It carries routing by interface
 * id and trade type, the till and receipt numbers, the store id, the app credentials and URL, an
 * order number, and Data with the operation's own payload. Every property is a plain wrapper over
 * its field, with no checks.
 */
namespace PrideVex.InnerData
{
    /// <summary>
    /// 通用请求参数
    /// </summary>
    public class P_Innner_Request
    {
        private string interfaceId;
        /// <summary>
        /// 接口ID
        /// </summary>
        public string InterfaceId
        {
            get { return interfaceId; }
            set { interfaceId = value; }
        }
        /// <summary>
        /// Func_Proc requires one of CommonData's TRADETYPE values, matched exactly, and General
        /// rejects an empty one.
        /// </summary>
        private string tradeType;
        /// <summary>
        /// 交易类型
        /// </summary>
        public string TradeType
        {
            get { return tradeType; }
            set { tradeType = value; }
        }
        private string sktno;
        /// <summary>
        /// POS机号
        /// </summary>
        public string Sktno
        {
            get { return sktno; }
            set { sktno = value; }
        }
        private string jlbh;
        /// <summary>
        /// 小票号
        /// </summary>
        public string Jlbh
        {
            get { return jlbh; }
            set { jlbh = value; }
        }
        private string storeId;
        /// <summary>
        /// 门店编码
        /// </summary>
        public string StoreId
        {
            get { return storeId; }
            set { storeId = value; }
        }
        /// <summary>
        /// Untyped so any payload survives the first parse; each Proc_ handler serializes it again
        /// and reads it into its own type, such as P_CouponSn.
        /// </summary>
        private object data;
        /// <summary>
        /// 数据
        /// </summary>
        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        private string appKey;
        /// <summary>
        /// appKey
        /// </summary>
        public string AppKey
        {
            get { return appKey; }
            set { appKey = value; }
        }

        private string appsecret;
        /// <summary>
        /// appsecret
        /// </summary>
        public string Appsecret
        {
            get { return appsecret; }
            set { appsecret = value; }
        }
        private string url;
        /// <summary>
        /// url
        /// </summary>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        private string orderNo;
        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }

    }
}
