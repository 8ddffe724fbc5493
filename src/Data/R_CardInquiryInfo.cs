/*
 * Result of a card inquiry, with every value held as a string, balances included.
 */
using CommonService.Api.Model;

namespace PrideVex.Data
{
    public class R_CardInquiryInfo
    {
        public string memberId { get; set; }

        public string cardTypeName { get; set; }

        public string cardNo { get; set; }

        public string ewallet { get; set; }

        public string credit { get; set; }

        public string phone { get; set; }

        /// <summary>
        /// The status and its description are separate fields, and nothing here keeps them in step.
        /// </summary>
        public string cardStatus { get; set; }

        public string cardStatusDesc { get; set; }

        public string name { get; set; }

        public string crmLevel { get; set; }

        public string crmCode { get; set; }
    
    }
}
