namespace PrideVex.Data
{
    /// <summary>
    /// Card lookup. encrypteType tells the platform how cardNo is encoded.
    /// </summary>
    public class P_CardInquiryInfo
    {
        public string cardNo { get; set; }

        /// <summary>
        /// Y 加密方式:
        /// TYPE_BASE64（原文通过base64获取）
        /// TYPE_3DES（原文通过3des加密）
        /// TYPE_SM4
        /// </summary>
        public string encrypteType { get; set; }
    }
}
