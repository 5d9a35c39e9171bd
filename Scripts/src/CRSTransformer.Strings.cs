using GeoAPI.CoordinateSystems;

public static partial class CRSTransformer
{
    /// <summary>
    /// Reads a system name ("WGS84", "EPSG31256") or a WKT description, as the CRSConverter part
    /// does.
    /// </summary>
    public static ICoordinateSystem getCRSFromString(string crsString)
    {
        return CRSConverter.CRSTransformer.getCRSFromString(crsString);
    }
}
