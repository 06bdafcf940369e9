// Stand-in for the request library binding's status constants (DordatorAccelerated.Constants): the status a finished request reports.
namespace DordatorAccelerated
{
    public static class Constants
    {
        public const int QV_STATUS_OK = 0;
    }
}
