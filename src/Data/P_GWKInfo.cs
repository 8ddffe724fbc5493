/*
 * Carries only a card number in a single string property.
 */
using CommonService.Api.Model;

namespace PrideVex.Data
{
    public class P_GWKInfo
    {
        public string cardNo { get; set; }
    }
}
