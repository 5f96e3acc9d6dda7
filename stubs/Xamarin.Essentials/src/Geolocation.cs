// Stand-in for Xamarin.Essentials Geolocation, Location and DistanceUnits (the served package throws on this machine).
// The device position comes from the environment variable ESSENTIALS_LOCATION="LAT,LON" (invariant culture,
// e.g. ESSENTIALS_LOCATION="48.137,11.575") or from Geolocation.SetLocation; without either there is no fix (null).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        // Haversine great-circle distance on a sphere of the mean earth radius.
        public double CalculateDistance(Location locationEnd, DistanceUnits units)
        {
            const double R = 6371.0; // km
            double dLat = ToRad(locationEnd.Latitude - Latitude), dLon = ToRad(locationEnd.Longitude - Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRad(Latitude)) * Math.Cos(ToRad(locationEnd.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return R * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        static double ToRad(double deg) => deg * Math.PI / 180.0;
    }

    public static class Geolocation
    {
        public const string EnvVariable = "ESSENTIALS_LOCATION";
        static Location m_Last;

        /// <summary>Sets the position the device reports (null: no fix).</summary>
        public static void SetLocation(double latitude, double longitude) => m_Last = new Location(latitude, longitude);

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(m_Last);

        public static Task<Location> GetLocationAsync()
        {
            var parts = (Environment.GetEnvironmentVariable(EnvVariable) ?? "").Split(',', ';');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lon))
                SetLocation(lat, lon);
            return Task.FromResult(m_Last);
        }
    }
}
