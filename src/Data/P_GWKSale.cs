/*
 * Holds five public string fields, so the amount is text rather than a number.
 */
using CommonService.Api.Model;

namespace PrideVex.Data
{
    public class P_GWKSale
    {
        public string cardNo;
        public string tradeAmount;
        public string outTradeNo;
        public string tradeShopId;
        public string mallId;
    }
}
