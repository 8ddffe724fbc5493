/*
 * Declares no members, so it carries no data at all.
 */
using CommonService.Api.Model;

namespace PrideVex.Data
{
    public class R_GWKSale
    {
    }
}
