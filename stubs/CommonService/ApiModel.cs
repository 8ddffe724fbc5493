// Replaces the maker's CommonService library (CommonService.Api.Model): PrideVex imports this namespace and uses
// none of its types, so it holds only what makes the namespace exist.
namespace CommonService.Api.Model
{
    internal static class Namespace
    {
    }
}
