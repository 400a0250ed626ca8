/*
 * Computes the distance covered over an outing's whole GPS trace and stores it as the total
 * distance property, typed as an SI value with the length quantity. Latitude readings are paired
 * with longitude readings at exactly the same timestamp, and the paired points go to the distance
 * calculator. InsertOrUpdate then puts the result in place of any property already held under the
 * same tag.
 */
using System.Collections.Generic;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using Qualefen.Data;
using Qualefen.Extensions;
using GalriRa.Tags;

namespace GalriRa.Mp4.Outings
{
  public class OutingTotalDistancePropertyUpdater : IOutingTotalDistancePropertyUpdater
  {
    private readonly IDistanceCalculator m_distanceCalculator;
    private readonly GpsPointWithoutAltitudeFactory m_pointFactory;
    private readonly IOutingPropertyFactory m_outingPropertyFactory;
    private const string s_totalDistancePropertyTag = "com.qualefen.outingproperty.totaldistance";
    private readonly OutingPropertyTypeTag m_outingPropertyTypeTag = new OutingPropertyTypeTag("com.qualefen.outingpropertytype.sivalue");

    public OutingTotalDistancePropertyUpdater(
      IDistanceCalculator distanceCalculator,
      GpsPointWithoutAltitudeFactory pointFactory,
      IOutingPropertyFactory outingPropertyFactory)
    {
      m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
      m_pointFactory = pointFactory.ThrowIfNull(nameof(pointFactory));
      m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
    }

    public void Update(IOuting outing, IOutingUpdaterCache outingUpdaterCache)
    {
      outing.ThrowIfNull(nameof(outing));
      outingUpdaterCache.ThrowIfNull(nameof(outingUpdaterCache));

      // The total starts at zero and stays zero when either GPS channel is missing, so outings
      // without GPS data still get the property, with value 0.0.
      var totalDistance = 0.0;
      var (isLatitudeChannel, latitudeChannel) = outing.Channels.TryGetLatitudeChannel();
      if (isLatitudeChannel)
      {
        var (isLongitudeChannel, longitudeChannel) = outing.Channels.TryGetLongitudeChannel();
        if (isLongitudeChannel)
        {
          var points = new List<IGpsPoint>();
          // Unlike the thumbnail, no time window or sorting is applied here. Every latitude
          // reading is used in the order the cache returns it, and a sample with no longitude at
          // the identical time is skipped.
          foreach (var (time, latitude) in outingUpdaterCache.LatitudeChannelReadings.GetAllCalibratedValues(latitudeChannel))
          {
            var (isLongtitudeReadingFound, longitude) = outingUpdaterCache.LongitudeChannelReadings.TryGetExactOrNearestCalibratedValue(time, longitudeChannel, TimeStampSearchMode.Exact);
            if (isLongtitudeReadingFound)
            {
              points.Add(m_pointFactory(latitude, latitudeChannel.UnitTag, longitude, longitudeChannel.UnitTag));
            }
          }

          // The points reach the calculator even when fewer than two were paired; for example, no
          // matching longitudes gives an empty list.
          totalDistance = m_distanceCalculator.CalculateTotalDistance(points);
        }
      }

      var totalDistanceProperty = m_outingPropertyFactory.Create(
        tag: s_totalDistancePropertyTag,
        value: totalDistance,
        dataType: DataType.Double,
        propertyTypeTag: m_outingPropertyTypeTag,
        quantityTag: QuantityTags.Length);

      outing.OutingProperties.InsertOrUpdate(totalDistanceProperty);
    }
  }
}
