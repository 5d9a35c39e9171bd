// Stand-in for the GeoAPI and ProjNet4GeoAPI packages, which no registry here serves: the names the
// parts use, each handing the math to the served ProjNET package (seen under the alias ProjNetCore).
extern alias ProjNetCore;

using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using Core = ProjNetCore::ProjNet.CoordinateSystems;

namespace GeoAPI.CoordinateSystems
{
    /// <summary>
    /// Empty here, whereas GeoAPI's ICoordinateSystem declares members such as Dimension and
    /// GetAxis and inherits Name and Authority.
    /// </summary>
    public interface ICoordinateSystem { }

    public interface IGeographicCoordinateSystem : ICoordinateSystem { }

    public interface IProjectedCoordinateSystem : ICoordinateSystem { }
}

namespace GeoAPI.CoordinateSystems.Transformations
{
    public interface IMathTransform
    {
        /// <summary>
        /// The only member here, whereas GeoAPI's IMathTransform also declares Inverse and further
        /// Transform overloads.
        /// </summary>
        double[] Transform(double[] point);
    }

    public interface ICoordinateTransformation
    {
        /// <summary>
        /// Only MathTransform is exposed here, whereas GeoAPI's ICoordinateTransformation also
        /// gives SourceCS and TargetCS.
        /// </summary>
        IMathTransform MathTransform { get; }
    }
}

namespace GeoAPI.Geometries
{
    public interface IGeometry { }

    public interface IPoint : IGeometry { }
}

namespace ProjNet.CoordinateSystems
{
    public class CoordinateSystem : ICoordinateSystem
    {
        internal readonly Core.CoordinateSystem Inner;

        internal CoordinateSystem(Core.CoordinateSystem core)
        {
            Inner = core;
        }
    }

    public class GeographicCoordinateSystem : CoordinateSystem, IGeographicCoordinateSystem
    {
        internal GeographicCoordinateSystem(Core.CoordinateSystem core) : base(core) { }

        public static GeographicCoordinateSystem WGS84 { get; } = new GeographicCoordinateSystem(Core.GeographicCoordinateSystem.WGS84);
    }

    public class ProjectedCoordinateSystem : CoordinateSystem, IProjectedCoordinateSystem
    {
        internal ProjectedCoordinateSystem(Core.CoordinateSystem core) : base(core) { }

        public static ProjectedCoordinateSystem WGS84_UTM(int zone, bool zoneIsNorth)
        {
            return new ProjectedCoordinateSystem(Core.ProjectedCoordinateSystem.WGS84_UTM(zone, zoneIsNorth));
        }
    }

    public class CoordinateSystemFactory
    {
        /// <summary>Reads a well-known-text description; text that is not one throws.</summary>
        public ICoordinateSystem CreateFromWkt(string wkt)
        {
            Core.CoordinateSystem core = new Core.CoordinateSystemFactory().CreateFromWkt(wkt);
            if (core is Core.GeographicCoordinateSystem)
                return new GeographicCoordinateSystem(core);
            return core is Core.ProjectedCoordinateSystem ? new ProjectedCoordinateSystem(core) : new CoordinateSystem(core);
        }
    }
}

namespace ProjNet.CoordinateSystems.Transformations
{
    public class CoordinateTransformationFactory
    {
        public ICoordinateTransformation CreateFromCoordinateSystems(ICoordinateSystem sourceCS, ICoordinateSystem targetCS)
        {
            var core = new ProjNetCore::ProjNet.CoordinateSystems.Transformations.CoordinateTransformationFactory()
                .CreateFromCoordinateSystems(((CoordinateSystem)sourceCS).Inner, ((CoordinateSystem)targetCS).Inner);
            return new CoordinateTransformation(core.MathTransform);
        }

        private class CoordinateTransformation : ICoordinateTransformation, IMathTransform
        {
            private readonly ProjNetCore::ProjNet.CoordinateSystems.Transformations.MathTransform core;

            public CoordinateTransformation(ProjNetCore::ProjNet.CoordinateSystems.Transformations.MathTransform core)
            {
                this.core = core;
            }

            public IMathTransform MathTransform => this;

            public double[] Transform(double[] point) => core.Transform(point);
        }
    }
}
