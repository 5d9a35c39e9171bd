using GeoAPI.CoordinateSystems;
using ProjNet.CoordinateSystems;

namespace CRSConverter
{
    public static partial class CRSTransformer
    {
        /// <summary>
        /// MGI / Austria GK East, the projected system of the Vienna city data.
        /// </summary>
        private const string EPSG31256 =
            "PROJCS[\"MGI / Austria GK East\",GEOGCS[\"MGI\",DATUM[\"Militar_Geographische_Institute\"," +
            "SPHEROID[\"Bessel 1841\",6377397.155,299.1528128,AUTHORITY[\"EPSG\",\"7004\"]]," +
            "TOWGS84[577.326,90.129,463.919,5.137,1.474,5.297,2.4232],AUTHORITY[\"EPSG\",\"6312\"]]," +
            "PRIMEM[\"Greenwich\",0,AUTHORITY[\"EPSG\",\"8901\"]],UNIT[\"degree\",0.0174532925199433,AUTHORITY[\"EPSG\",\"9122\"]]," +
            "AUTHORITY[\"EPSG\",\"4312\"]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0]," +
            "PARAMETER[\"central_meridian\",16.33333333333333],PARAMETER[\"scale_factor\",1],PARAMETER[\"false_easting\",0]," +
            "PARAMETER[\"false_northing\",-5000000],UNIT[\"metre\",1,AUTHORITY[\"EPSG\",\"9001\"]],AUTHORITY[\"EPSG\",\"31256\"]]";

        /// <summary>
        /// "WGS84" (X longitude, Y latitude) and "EPSG31256" name their systems; any other string
        /// is read as a WKT description, and one that is neither throws.
        /// </summary>
        public static ICoordinateSystem getCRSFromString(string crsString)
        {
            switch (crsString)
            {
                case "WGS84":
                    return GeographicCoordinateSystem.WGS84;
                case "EPSG31256":
                    return new CoordinateSystemFactory().CreateFromWkt(EPSG31256);
                default:
                    return new CoordinateSystemFactory().CreateFromWkt(crsString);
            }
        }
    }
}
