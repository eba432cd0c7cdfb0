// Stand-in for MTFO (the rundown loader): the rundown's Custom folder, which the host sets.
namespace MTFO.Managers
{
    public static class ConfigManager
    {
        public static string CustomPath { get; set; }
    }
}

namespace MTFO.API
{
    public static class MTFOHotReloadAPI { }
}
