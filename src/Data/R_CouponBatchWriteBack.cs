/*
 * Holds a batch write-back result: verified and total amounts as strings, plus per-coupon items.
 */
using CommonService.Api.Model;
using System.Collections.Generic;

namespace PrideVex.Data
{
    public class R_CouponBatchWriteBack
    {
        public string verifyAmount { get; set; }

        public string amount { get; set; }

        public List<WriteBackCouponItem> couponList { get; set; }

    }
}
