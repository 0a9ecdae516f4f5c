// Stand-in for the address and route service (MapBox geocoding and directions): address completion
// and reverse lookup over the seed file's addresses, and a route whose distance is the great-circle
// distance between its two ends.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace FenraLin.Servers
{
    public static class MapApi
    {
        /// <summary>Average driving speed the route's duration assumes, in metres per second (70 km/h).</summary>
        private const double Speed = 70 / 3.6;

        public static void Map(WebApplication app)
        {
            app.MapGet("/mapbox/geocoding/v5/mapbox.places/{query}.json", (State state, string query) =>
            {
                var addresses = state.Seed.Addresses;
                var point = Coordinates(query);
                // Unlike Mapbox geocoding, which ranks its results by relevance, this stub gives
                // only the nearest seed address for a "lon,lat" query, and for other text the
                // first five seed addresses whose place name contains every word.
                var found = point != null
                    ? addresses.OrderBy(a => Distance(point.Value.Lon, point.Value.Lat, a.Lon, a.Lat)).Take(1)
                    : addresses.Where(a => query.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                        .All(word => a.PlaceName.Contains(word, StringComparison.OrdinalIgnoreCase))).Take(5);
                return Results.Json(new
                {
                    type = "FeatureCollection",
                    features = found.Select(a => new { id = a.Id, text_da = a.Text, place_name_da = a.PlaceName, center = new[] { a.Lon, a.Lat } }).ToList()
                });
            });

            app.MapGet("/mapbox/directions/v5/mapbox/driving/{coordinates}", (string coordinates) =>
            {
                var ends = coordinates.Split(';').Select(Coordinates).ToList();
                if (ends.Count != 2 || ends.Any(e => e == null)) return State.Problem(422, "Two coordinates lon,lat;lon,lat are required");
                var (from, to) = (ends[0].Value, ends[1].Value);
                // Unlike the Mapbox Directions API, which measures the route along roads, this
                // stub takes the straight great-circle line as the distance and works out the
                // duration from one constant speed.
                var distance = Math.Round(Distance(from.Lon, from.Lat, to.Lon, to.Lat), 1);
                var duration = Math.Round(distance / Speed, 1);
                return Results.Json(new
                {
                    routes = new[]
                    {
                        new
                        {
                            weight_name = "auto",
                            weight = duration,
                            duration,
                            distance,
                            legs = new[] { new { via_waypoints = new object[0], admins = new[] { new { iso_3166_1_alpha3 = "DNK", iso_3166_1 = "DK" } }, weight = duration, duration, steps = new object[0], distance, summary = "" } },
                            geometry = new { coordinates = new[] { new[] { from.Lon, from.Lat }, new[] { to.Lon, to.Lat } }, type = "LineString" }
                        }
                    },
                    waypoints = new[] { from, to }.Select(p => new { distance = 0.0, name = "", location = new[] { p.Lon, p.Lat } }).ToList(),
                    code = "Ok",
                    uuid = Guid.NewGuid().ToString()
                });
            });
        }

        /// <summary>"lon,lat" as numbers, or null when the text is something else.</summary>
        private static (double Lon, double Lat)? Coordinates(string text)
        {
            var parts = text.Split(',');
            return parts.Length == 2
                && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                ? (lon, lat) : null;
        }

        /// <summary>Great-circle (haversine) distance in metres.</summary>
        private static double Distance(double lon1, double lat1, double lon2, double lat2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(lat2 - lat1) / 2), 2)
                + Math.Cos(Radians(lat1)) * Math.Cos(Radians(lat2)) * Math.Pow(Math.Sin(Radians(lon2 - lon1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
        }
    }
}
