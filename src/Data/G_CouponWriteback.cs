/*
 * Shapes for writing back a coupon against a sale. P_CouponWriteBack sends the serial, the amounts
 * as strings, the flow numbers, the mall and shop, and the sold goods; R_CouponWriteBack returns
 * the amounts and the coupons involved as WriteBackCouponItem.
 */
using System.Collections.Generic;

namespace PrideVex.Data
{
    public class P_CouponWriteBack
    {
        public string type { get; set; }
        public string couponSn { get; set; }
        /// <summary>
        /// 可以用于核销的金额
        /// </summary>
        public string verifyAmount { get; set; }
        public string amount { get; set; }
        /// <summary>
        /// 流水号
        /// </summary>
        public string flowNo { get; set; }
        /// <summary>
        /// 原流水号，当冲正操作时使用
        /// </summary>
        public string oriFlowNo { get; set; }
        public string mallId { get; set; }
        public string shopId { get; set; }
        public List<tradeGood> tradeGoods { get; set; }
    }

    /// <summary>
    /// Uses public fields rather than properties; count is a double so part quantities fit, while
    /// sellPrice stays text like the request amounts.
    /// </summary>
    public class tradeGood
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string index;
        public string thirdSkuId;
        public string goodsCode;
        public string memoniCode;
        public double count;
        public string sellPrice;
    }

    public class R_CouponWriteBack
    {
        public string verifyAmount { get; set; }
        public string amount { get; set; }
        /// <summary>
        /// Each entry names a coupon and its type by both id and name.
        /// </summary>
        public List<WriteBackCouponItem> couponList { get; set; }
    }

    public class WriteBackCouponItem { 
        public string couponId { get; set; }
        public string couponSn { get; set; }
        public string couponName { get; set; }
        public string couponTypeId { get; set; }
        public string couponTypeName { get; set; }
    }
}
