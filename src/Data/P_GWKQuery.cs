/*
 * Carries a single trade number and nothing else.
 */
namespace PrideVex.Data
{
    public class P_GWKQuery
    {
        public string tradeNo { get; set; }
    }
}
