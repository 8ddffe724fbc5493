/*
 * Request and response shapes for looking up one coupon by serial number: P_CouponSn sends the
 * serial, and R_CouponSn returns a CouponItem whose dates and face value are strings and whose
 * type is nested as CouponTypeItem.
 */
namespace PrideVex.Data
{
    public class CouponItem { 
        public string id { get; set; }
        public string name { get; set; }
        public string couponSn { get; set; }
        public int returnCredit { get; set; }

        public bool isReturnCredit { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string description { get; set; }
        public string useCondition { get; set; }
        public int status { get; set; }
        /// <summary>
        /// 优惠券的面额，5.00代表5元
        /// </summary>
        public string faceValue { get; set; }
        public CouponTypeItem couponType { get; set; }
    }
    public class CouponTypeItem
    {
        public string id { get; set; }
        public string name { get; set; }
        public string discountWay { get; set; }
    }

    public class P_CouponSn {
        public string couponSn { get; set; }
    }
    /// <summary>
    /// Adds nothing, so it reads exactly like a CouponItem.
    /// </summary>
    public class R_CouponSn: CouponItem { 
    }
}
