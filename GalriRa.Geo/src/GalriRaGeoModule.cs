/*
 * Registers this library's geodetic, GPX, persistence-translation and track components with an
 * Autofac container, so a container built with this module can resolve them through their
 * interfaces. Most services are single instances shared by every consumer. Document and value
 * types such as tracks, track points and intersections get a new object per resolution. Point
 * construction is offered through factories built from lambdas; the unit-aware ones resolve
 * IUnitsDatabaseService once when the factory is created and hand it to every point they make.
 * This module does not register that service, so it must come from another registration in the
 * same container.
 */
namespace GalriRa.Geo {
   using System.Diagnostics.CodeAnalysis;
   using GalriRa.Geo.Geodetics;
   using GalriRa.Geo.Geodetics.Interpolation;
   using GalriRa.Geo.Gpx;
   using GalriRa.Geo.Gpx.Converters;
   using GalriRa.Geo.Gpx.Parsers;
   using GalriRa.Geo.Persistence.Translators;
   using GalriRa.Geo.Tracks;
   using Autofac;

   /// <summary>
   /// Autofac calls Load when the module is registered on a ContainerBuilder, and each registration
   /// below is added to that builder; nothing is resolved until the container is built.
   /// </summary>
   public class GalriRaGeoModule : Module {
      [ExcludeFromCodeCoverage]
      protected override void Load(ContainerBuilder builder) {
         base.Load(builder);

         // Lambda registrations with no lifetime setting use Autofac's default of a new instance
         // per resolution, so each consumer gets its own factory object, which only forwards x and
         // y to the point constructor.
         builder.Register(_ => new Cartesian2DFactory((x, y) => new CartesianPoint2D(x, y)));
         builder.Register(_ => new Cartesian3DFactory((x, y, z) => new CartesianPoint3D(x, y, z)));
         // SingleInstance makes the container hand one object to every consumer for the
         // container's lifetime, so any state such a service keeps is shared; registrations
         // without it build a new object each time.
         builder.RegisterType<GpsPointInterpolator>().As<IGpsPointInterpolator>().SingleInstance();
         builder.RegisterType<GpsToCartesianPointConverter>().As<IGpsToCartesianPointConverter>();
         builder.RegisterType<IntersectionDetector>().As<IIntersectionDetector>();
         builder.RegisterType<GpsIntersectionLineCalculator>().As<IGpsIntersectionLineCalculator>().SingleInstance();
         builder.RegisterType<GpsHeadingCalculator>().As<IGpsHeadingCalculator>().SingleInstance();
         // Intersection is registered per dependency, like OriginPoint and the track types below,
         // so each resolution yields a separate object.
         builder.RegisterType<Intersection>().As<IIntersection>();
         builder.RegisterType<DistanceCalculator>().As<IDistanceCalculator>().SingleInstance();
         // This factory passes its two values straight to the constructor, whereas the degrees
         // factory on the next line goes through CreateFromDegrees.
         builder.Register(_ => new GpsPoint2DRadiansFactory((latitude, longitude) => new GpsPoint2D(latitude, longitude)));
         builder.Register(_ => new GpsPoint2DDegreesFactory((latitude, longitude) => GpsPoint2D.CreateFromDegrees(latitude, longitude)));
         builder.Register(scope => {
            // The units service is resolved once, when the factory is built, and captured by the
            // lambda, so every point this factory creates shares that instance and the resolution
            // context itself is not captured.
            var unitsDatabaseService = scope.Resolve<Qualefen.Services.IUnitsDatabaseService>();
            return new GpsPoint2DWithUnitsFactory((latitude, latitudeUnitTag, longitude, longitudeUnitTag) => new GpsPoint2D(latitude, latitudeUnitTag, longitude, longitudeUnitTag, unitsDatabaseService));
         });
         builder.Register(c => new GpsPointSiFactory((latitude, longitude, altitude) => new GpsPoint(latitude, longitude, altitude)));
         builder.Register(c => {
            var unitsDatabaseService = c.Resolve<Qualefen.Services.IUnitsDatabaseService>();
            return new GpsPointWithUnitsFactory((latitude, latitudeUnitTag, longitude, longitudeUnitTag, altitude, altitudeUnitTag) => new GpsPoint(latitude, latitudeUnitTag, longitude, longitudeUnitTag, altitude, altitudeUnitTag, unitsDatabaseService));
         });
         builder.Register(c => {
            var unitsDatabaseService = c.Resolve<Qualefen.Services.IUnitsDatabaseService>();
            // Same constructor call and argument list as GpsPointWithUnitsFactory above; the two
            // factory types differ only in the service they are registered as.
            return new GpsPointFactory((latitude, latitudeUnitTag, longitude, longitudeUnitTag, altitude, altitudeUnitTag) => new GpsPoint(latitude, latitudeUnitTag, longitude, longitudeUnitTag, altitude, altitudeUnitTag, unitsDatabaseService));
         });
         builder.Register(c => {
            var unitsDatabaseService = c.Resolve<Qualefen.Services.IUnitsDatabaseService>();
            // Without altitude arguments this uses the shorter GpsPoint constructor that still
            // takes unit tags, while the radians factory below passes only the two angles.
            return new GpsPointWithoutAltitudeFactory((latitude, latitudeUnitTag, longitude, longitudeUnitTag) => new GpsPoint(latitude, latitudeUnitTag, longitude, longitudeUnitTag, unitsDatabaseService));
         });
         builder.Register(c => new GpsPointRadiansFactory((latitudeInRadians, longitudeInRadians) => new GpsPoint(latitudeInRadians, longitudeInRadians)));
         builder.RegisterType<OriginPoint>().As<IOriginPoint>();
         builder.RegisterType<WGS84Calculator>().As<IWGS84Calculator>().SingleInstance();

         // gpx
         builder.RegisterType<LegacyGpxTrackAdjuster>().As<ILegacyGpxTrackAdjuster>().SingleInstance();
         builder.RegisterType<GpxMetadataParser>().As<IGpxMetadataParser>().SingleInstance();
         builder.RegisterType<GpxTrackMarkersParser>().As<IGpxTrackMarkersParser>().SingleInstance();
         builder.RegisterType<GpxTrackPointParser>().As<IGpxTrackPointParser>().SingleInstance();
         builder.RegisterType<GpxTrackSegmentParser>().As<IGpxTrackSegmentParser>().SingleInstance();
         builder.RegisterType<GpxTrackSourceParser>().As<IGpxTrackSourceParser>().SingleInstance();
         builder.RegisterType<GpxVersionParser>().As<IGpxVersionParser>().SingleInstance();
         builder.RegisterType<GpxTrackParser>().As<IGpxTrackParser>().SingleInstance();
         builder.RegisterType<GpxFileToTrackConverter>().As<IGpxFileToTrackConverter>().SingleInstance();
         builder.RegisterType<TrackDefinitionToGpxConverter>().As<ITrackDefinitionToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackMarkerToGpxConverter>().As<ITrackMarkerToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackMetadataToGpxConverter>().As<ITrackMetadataToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackPointToGpxConverter>().As<ITrackPointToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackSegmentToGpxConverter>().As<ITrackSegmentToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackSourceToGpxConverter>().As<ITrackSourceToGpxConverter>().SingleInstance();
         builder.RegisterType<TrackToLegacyGpxFileConverter>().As<ITrackToLegacyGpxFileConverter>().SingleInstance();
         builder.RegisterType<TrackToGpxFileConverter>().As<ITrackToGpxFileConverter>().SingleInstance();

         // persistence
         builder.RegisterType<GpsPointTranslator>().As<IGpsPointTranslator>().SingleInstance();
         // One registration exposed as two services; with SingleInstance both ITrackTranslator and
         // the generic document translator interface resolve to the same shared object.
         builder.RegisterType<TrackTranslator>().As<ITrackTranslator>().As<GalriRa.Persistence.InternalDocuments.Translators.IDocumentTranslator<Persistence.InternalDocuments.Track, ITrack>>().SingleInstance();
         builder.RegisterType<TrackDefinitionTranslator>().As<ITrackDefinitionTranslator>().SingleInstance();
         builder.RegisterType<TrackMarkerTranslator>().As<ITrackMarkerTranslator>().SingleInstance();
         builder.RegisterType<TrackPointTranslator>().As<ITrackPointTranslator>().SingleInstance();
         builder.RegisterType<TrackSegmentTranslator>().As<ITrackSegmentTranslator>().SingleInstance();

         // Tracks
         builder.RegisterType<Track>().As<ITrack>();
         builder.RegisterType<TrackPoint>().As<ITrackPoint>();
         builder.RegisterType<TrackSegment>().As<ITrackSegment>();
         builder.RegisterType<TrackMarker>().As<ITrackMarker>();
         builder.RegisterType<TrackDefinition>().As<ITrackDefinition>();
         builder.RegisterType<TrackMetadata>().As<ITrackMetadata>();
         builder.RegisterType<TrackDirectionCalculator>().As<ITrackDirectionCalculator>().SingleInstance();
         builder.RegisterType<TrackSegmentIntersectionLinesGenerator>().As<ITrackSegmentIntersectionLinesGenerator>().SingleInstance();
         builder.RegisterType<TrackMarkerGenerator>().As<ITrackMarkerGenerator>().SingleInstance();
         builder.RegisterType<TrackDefinitionGenerator>().As<ITrackDefinitionGenerator>().SingleInstance();
         builder.RegisterType<TrackDistanceCalculator>().As<ITrackDistanceCalculator>().SingleInstance();
         builder.RegisterType<TrackDefinitionReverser>().As<ITrackDefinitionReverser>().SingleInstance();
         builder.RegisterType<TrackDefinitionTransformer>().As<ITrackDefinitionTransformer>().SingleInstance();
         builder.RegisterType<TrackPointSelector>().As<ITrackPointSelector>().SingleInstance();
         builder.RegisterType<TrackSegmentDefaultNameService>().As<ITrackSegmentDefaultNameService>().SingleInstance();
         builder.RegisterType<TrackSegmenter>().As<ITrackSegmenter>().SingleInstance();
         builder.RegisterType<TrackTailAligner>().As<ITrackTailAligner>().SingleInstance();
      }
   }
}
