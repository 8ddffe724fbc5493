/*
 * Pairs a card number with a trade number as public fields.
 */
using CommonService.Api.Model;

namespace PrideVex.Data
{
    public class P_GWKRefund
    {
        public string cardNo;
        public string tradeNo;
    }
}
