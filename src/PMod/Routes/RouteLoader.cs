/*
 * Keeps the two built-in routes and syncs each with a text file in a routes directory when
 * constructed. A missing file is written from the route's defaults, and an existing file replaces
 * the route's contents.
 */
using System.IO;
using UnityEngine;

namespace PMod.Routes {
    public class RouteLoader : SingletonMonoBehaviour<RouteLoader> {

        const string ROUTE_DIR = "routes";

        const string PATH_1438 = ROUTE_DIR + "/1438.txt";
        const string PATH_RBA = ROUTE_DIR + "/rba.txt";

        // We must load the default routes.
        public Route1438 route1438 = new Route1438();
        public RouteRBA routeRba = new RouteRBA();


        /// <summary>
        /// The paths are relative to the process working directory; CreateDirectory does nothing if
        /// the directory already exists.
        /// </summary>
        public RouteLoader() {
            Directory.CreateDirectory(ROUTE_DIR);
            LoadRoute(route1438, PATH_1438);
            LoadRoute(routeRba, PATH_RBA);
        }

        public Route GetRoute(ROUTE_TAG tag) {
            switch (tag) {
                case ROUTE_TAG.RBA:
                    return routeRba;
                case ROUTE_TAG._1438:
                    return this.route1438;
            }

            // Any other tag gives null.
            return null;
        }

        public void LoadRoute(Route route, string path) {
            
            
            if (!File.Exists(path)) {
                File.WriteAllText(path, route.Serialize());
            }
            else {
                // Parse errors from LoadInput are not caught here, so they leave the constructor.
                route.LoadInput(File.ReadAllText(path));
            }
        }
    }
}
