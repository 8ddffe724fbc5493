/*
 * Describes a batch coupon write-back request: shared totals, flow numbers, mall and shop ids and
 * a source, plus one item per coupon.
 */
using CommonService.Api.Model;
using System.Collections.Generic;

namespace PrideVex.Data
{
    public class P_CouponBatchWriteBack
    {
        public string type { get; set; }

        public List<CouponBatchWriteBackItem> couponList { get; set; }

        /// <summary>
        /// Amounts are strings, so parsing and number format are left to whoever fills or reads
        /// them.
        /// </summary>
        public string verifyAmount { get; set; }

        public string amount { get; set; }


        public string flowNo { get; set; }

        public string oriFlowNo { get; set; }

        public string mallId { get; set; }

        public string shopId { get; set; }

        public string source { get; set; }
    }

    public class CouponBatchWriteBackItem
    {
        public string couponSn { get; set; }

        public string couponType { get; set; }

        public string amount { get; set; }
    }
}
