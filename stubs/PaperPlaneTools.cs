// Stand-in for PaperPlaneTools (the rate box): src only names the namespace in `using` lines, so it holds one empty type.
namespace PaperPlaneTools
{
    internal static class RateBox
    {
    }
}
