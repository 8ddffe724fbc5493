/*
 * Holds the trade type strings that PosProc.Func_Proc switches on, and maps a ChannelType to its
 * channel code text.
 */
namespace PrideVex.InnerData
{
    public class CommonData
    {
        public const string TRADETYPE_SALE = "SALE";
        /// <summary>
        /// Func_Proc sends SALEQUERY and REFUNDQUERY to the same query handler.
        /// </summary>
        public const string TRADETYPE_QUERY = "SALEQUERY";
        public const string TRADETYPE_REFUND = "REFUND";
        public const string TRADETYPE_REFUNDQUERY = "REFUNDQUERY";

        #region 公用静态类

        public static string GetChannelType(ChannelType channelType)
        {
            switch (channelType)
            {
                case ChannelType.CT_BANK:
                    return "BANK";
                case ChannelType.CT_WX:
                    return "WECHAT";
                case ChannelType.CT_ZFB:
                    return "ALIPAY";
                case ChannelType.CT_YLEWM:
                    return "YLEWM";
                case ChannelType.CT_OTHERS:
                    return "OTHER";
                // Any ChannelType without a case, including an undefined numeric value, yields an
                // empty string rather than an exception.
                default:
                    return "";
            }
        }
        #endregion
    }
}
