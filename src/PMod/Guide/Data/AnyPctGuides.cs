using System.Collections.Generic;

namespace PMod.Guide.Data
{
    /// <summary>
    /// The Any% route guides, by mission. The first commit holds no guide data, so no mission has
    /// a guide yet.
    /// </summary>
    public static class AnyPctGuides
    {
        private static readonly Dictionary<DefineEnum.GAMEINFO_MIS, RouteGuideData> guides = new Dictionary<DefineEnum.GAMEINFO_MIS, RouteGuideData>();

        /// <summary>
        /// Null when the mission has no guide.
        /// </summary>
        public static RouteGuideData? GetRouteGuideData(DefineEnum.GAMEINFO_MIS mission)
        {
            RouteGuideData data;
            return guides.TryGetValue(mission, out data) ? data : (RouteGuideData?)null;
        }
    }
}
