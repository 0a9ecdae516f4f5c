/*
 * Classes for a Mapbox Directions route response. AddressRoute is the root, holding routes,
 * waypoints, a status code and a uuid. Each Route has legs and a geometry of coordinate lists,
 * with distance in metres and duration in seconds. Route adds two helpers that convert those raw
 * values into a TimeSpan and kilometres.
 */
using System;
using System.Collections.Generic;

namespace FenraLin.Services.Model
{
    public class MapboxRouteResult
    {
        public class Admin
        {
            public string iso_3166_1_alpha3 { get; set; }
            public string iso_3166_1 { get; set; }
        }

        public class Leg
        {
            public List<object> via_waypoints { get; set; }
            public List<Admin> admins { get; set; }
            public double weight { get; set; }
            public double duration { get; set; }
            public List<object> steps { get; set; }
            public double distance { get; set; }
            public string summary { get; set; }
        }

        public class Geometry
        {
            /// <summary>
            /// Each inner list is one position, in GeoJSON order: longitude, then latitude.
            /// </summary>
            public List<List<double>> coordinates { get; set; }
            public string type { get; set; }
        }

        public class Route
        {
            public string weight_name { get; set; }
            public double weight { get; set; }
            public double duration { get; set; }
            public double distance { get; set; }
            public List<Leg> legs { get; set; }
            public Geometry geometry { get; set; }

            /// <summary>
            /// Converts seconds to whole hours and minutes and drops the leftover seconds. For
            /// example, 5430 s is 90.5 min, which gives 1 h 30 min. Hours above 23 still fit,
            /// because TimeSpan accepts them.
            /// </summary>
            public TimeSpan DurationInTimespan()
            {
                double durationInMinutes = duration / 60;
                int minutes = ((int)durationInMinutes % 60);
                int hours = (int)durationInMinutes / 60;

                return new TimeSpan(hours, minutes, 0);
            }

            public double DistanceInKilometers()
            {
                // For example, 12500 m gives 12.5 km.
                return distance / 1000;
            }
        }

        public class Waypoint
        {
            public double distance { get; set; }
            public string name { get; set; }
            public List<double> location { get; set; }
        }

        public class AddressRoute
        {
            public List<Route> routes { get; set; }
            public List<Waypoint> waypoints { get; set; }
            public string code { get; set; }
            public string uuid { get; set; }
        }
    }
}
