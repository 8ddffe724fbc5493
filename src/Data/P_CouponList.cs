/*
 * Request for a member's coupons at a mall and shop, with type and status filters as comma-joined
 * text, e.g. status "1,2" for unused and not-yet-started coupons.
 */
namespace PrideVex.Data
{
    public class P_CouponList
    {
        public string memberId { get; set; }
        public string mallId { get; set; }
        public string shopId { get; set; }
        /// <summary>
        /// “，”隔开的优惠券类型列表
        /// </summary>
        public string couponTypeList { get; set; }
        /// <summary>
        /// 优惠券状态， “,”隔开的整数列表。
        /// 1.-未使用 ，2.未开始，3.-已使用，4.-转赠中，5.-已赠出，6.-已赠出用作购物，9.-已过期退信利通
        /// </summary>
        public string couponStatus { get; set; }
    }
}
