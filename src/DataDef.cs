/*
 * Declares the payment channel kinds and trade outcome states, with each channel tagged by a
 * Description attribute text and numbered explicitly from 1.
 */
using RestSharp;
using System.ComponentModel;

namespace PrideVex
{
    namespace InnerData
    {
        public enum ChannelType
        {
            [Description("WECHAT")]
            CT_WX = 1,
            [Description("ALIPAY")]
            CT_ZFB = 2,
            [Description("YLEWM")]
            CT_YLEWM = 3,
            [Description("BANK")]
            CT_BANK = 4,
            [Description("OTHER")]
            CT_OTHERS = 5,
        }

        public enum TradeStatus
        {
            /// <summary>
            /// Values are implicit from 0, so TS_FAILED is 0 and a default TradeStatus reads as
            /// failed.
            /// </summary>
            TS_FAILED,
            TS_SUCCESS,
            TS_NEEDQUERY,
            TS_UNKNOWN,
        }

    }

}
