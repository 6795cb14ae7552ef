using System.Collections.Generic;

namespace PMod.Routes {
    /// <summary>
    /// The RBA route. The first commit holds no data of its own for it, so its runs start as
    /// the 1438 route's, and the umbrella run is TAURUS to the umbrella (object 882);
    /// rba.txt in the routes folder replaces them (RouteLoader).
    /// </summary>
    public class RouteRBA : Route {
        public RouteRBA() : base(new Dictionary<RUN, Dictionary<DefineEnum.GAMEINFO_MIS, int[]>>() {
            { RUN.RUN_1, Route1438.RUN_1 },
            { RUN.RUN_2, Route1438.RUN_2 },
            { RUN.RUN_KINTARO, Route1438.RUN_KINTARO },
            { RUN.RUN_HOLY, Route1438.RUN_HOLY },
            { RUN.RUN_UMBRELLA, new Dictionary<DefineEnum.GAMEINFO_MIS, int[]>() {
                { DefineEnum.GAMEINFO_MIS.TAURUS, new int[] { 882 } },
            } },
        }) {}
    }
}
