// Stand-in for the constants of the maker's native request SDK (DordatorAccelerated): the status of a request that went through.
namespace DordatorAccelerated
{
    public static class Constants
    {
        public const int QV_STATUS_OK = 0;
    }
}
