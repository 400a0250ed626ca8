/*
 * Upgrades stored outings that have no version or version 0. Each one is read through nested
 * legacy types that still carry a per-channel Unit enum. It is rebuilt as an
 * InternalDocuments.Outing at version 5, with each channel's unit replaced by the converter's
 * integer storage value, and written back in place of the legacy document. The constructor binds
 * two typed collections from one LiteDB context, one for reading the legacy shape and one for
 * writing the new shape. MigrateAsync does its work synchronously and returns a completed task,
 * and upgraded outings no longer match its selection query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.DataAccess.LocalStorage;
using GalriRa.DataAccess.Sync.Migration;
using LiteDB;

using Qualefen;
using Qualefen.Data;
using Qualefen.Logging;

namespace GalriRa.DataAccess.Migrations
{
  /// <summary>
  /// A migration activity that adds a <see cref="InternalDocuments.Outing.Version" /> field to document
  /// and converts unit storage value of all <see cref="InternalDocuments.Channel" /> of the <see cref="InternalDocuments.Outing" />.
  /// </summary>
  public class AddVersionAndUnitStorageValueMigration : IMigrationActivity
  {
    /// <summary>
    /// Version stamped on every upgraded outing; because the query selects only null or 0, outings
    /// carrying this value are not picked up again if the migration runs a second time.
    /// </summary>
    private const int s_outingVersionWithStorageValue = 5;

    /// <summary>
    /// Maps a legacy Unit, cast by its numeric value to Qualefen.Data.Unit, to the integer stored
    /// on the new channel, and can report that it has no mapping.
    /// </summary>
    private readonly IUnitToStorageValueConverter m_unitToStorageValueConverter;
    private readonly ILogger m_logger;
    /// <summary>
    /// Reads documents as the nested legacy Outing, whose Channels still carry the enum Unit.
    /// </summary>
    private readonly LocalStorage.ILiteCollection<Outing> m_legacyCollection;
    /// <summary>
    /// Writes documents in the new shape once the matching legacy document has been removed.
    /// </summary>
    private readonly LocalStorage.ILiteCollection<InternalDocuments.Outing> m_collection;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddVersionAndUnitStorageValueMigration"/> class.
    /// </summary>
    /// <param name="liteDBContext">A LiteDB context.</param>
    /// <param name="unitToStorageValueConverter">A converter from units to storage values.</param>
    /// <param name="logger">A logger.</param>
    /// <exception cref="ArgumentNullException">
    /// <para><c>liteDBContext</c></para>
    /// <para><c>logger</c></para>
    /// <para><c>unitToStorageValueConverter</c></para> is <c>null</c>.</exception>
    public AddVersionAndUnitStorageValueMigration(ILiteDBContext liteDBContext, IUnitToStorageValueConverter unitToStorageValueConverter, ILogger logger)
    {
      // Checked explicitly because the context is dereferenced below to obtain both collections,
      // while the other two arguments are checked as they are assigned.
      if (liteDBContext == null)
      {
        throw new ArgumentNullException(nameof(liteDBContext));
      }

      m_unitToStorageValueConverter = unitToStorageValueConverter ?? throw new ArgumentNullException(nameof(unitToStorageValueConverter));
      m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
      m_legacyCollection = liteDBContext.Instance.GetCollection<Outing>();
      m_collection = liteDBContext.Instance.GetCollection<InternalDocuments.Outing>();
    }

    /// <inheritdoc />
    public Task<bool> MigrateAsync(CancellationToken cancellationToken = default)
    {
      // Selects only outings whose Version is missing or zero; outings with any other version,
      // including 5, are left untouched.
      IEnumerable<Outing> outings = m_legacyCollection.Find(Query.Or(Query.EQ(nameof(InternalDocuments.Outing.Version), (BsonValue)null), Query.EQ(nameof(InternalDocuments.Outing.Version), 0)));
      // Collects migrated Ids only so their count can be logged.
      var upgraded = new List<string>();
      foreach (Outing legacyOuting in outings)
      {
        // Checked once per outing: a cancellation throws out of the method, leaving earlier
        // outings migrated and later ones at their old version.
        cancellationToken.ThrowIfCancellationRequested();

        // Copies every outing-level field unchanged except Version, which is set to 5; Channels is
        // filled in after the channel loop below.
        var outing = new InternalDocuments.Outing
        {
          Id = legacyOuting.Id,
          ModifiedTime = legacyOuting.ModifiedTime,
          UserId = legacyOuting.UserId,
          IsLocal = legacyOuting.IsLocal,
          IsCloud = legacyOuting.IsCloud,
          Deleted = legacyOuting.Deleted,
          CreatedTime = legacyOuting.CreatedTime,
          Duration = legacyOuting.Duration,
          Epoch = legacyOuting.Epoch,
          UtcDifference = legacyOuting.UtcDifference,
          TimeZoneName = legacyOuting.TimeZoneName,
          Source = legacyOuting.Source,
          Flags = legacyOuting.Flags,
          Version = s_outingVersionWithStorageValue,
          OutingProperties = legacyOuting.OutingProperties,
          Attachments = legacyOuting.Attachments
        };

        // Holds only channels whose unit converted; the others are dropped, so an outing with
        // three legacy channels, one of them with an unmappable unit, ends with two.
        var channels = new List<InternalDocuments.Channel>();
        foreach (Channel legacyChannel in legacyOuting.Channels)
        {
          (bool success, int UnitStorageValue) = m_unitToStorageValueConverter.TryConvertToStorageValue((Qualefen.Data.Unit)legacyChannel.Unit);
          // On success the converted integer takes the place of the enum unit, and every other
          // channel field is copied as it is.
          if (success)
          {
            var channel = new InternalDocuments.Channel
            {
              Tag = legacyChannel.Tag,
              RawDataType = legacyChannel.RawDataType,
              DisplayDataType = legacyChannel.DisplayDataType,
              Gain = legacyChannel.Gain,
              Offset = legacyChannel.Offset,
              ChannelType = legacyChannel.ChannelType,
              Quantity = legacyChannel.Quantity,
              UnitStorageValue = UnitStorageValue,
              Interval = legacyChannel.Interval,
              InterpolationMode = legacyChannel.InterpolationMode
            };

            channels.Add(channel);
          }
        }

        outing.Channels = channels;
        // The legacy document is deleted by Id before the rebuilt one, which keeps the same Id, is
        // inserted.
        m_legacyCollection.Delete(legacyOuting.Id);
        m_collection.Insert(outing);
        upgraded.Add(legacyOuting.Id);
      }

      // Nothing is logged when no outing matched the query.
      if (upgraded.Count > 0)
      {
        m_logger.Log(LogSeverity.Information, $"Upgraded {upgraded.Count} legacy outing(s).");
      }

      // Returns true on every path that does not throw, including when there was nothing to
      // migrate.
      return Task.FromResult(true);
    }

    /// <summary>
    /// Legacy outing shape used only for reading: Version is nullable to match the query's null
    /// case, and Channels holds legacy channels that carry Unit.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed class Outing : InternalDocuments.Outing
    {
      public int? Version { get; set; }

      public List<Channel> Channels { get; set; } = new List<Channel>();
    }

    /// <summary>
    /// Legacy channel shape that adds the enum Unit, which the migration replaces with
    /// UnitStorageValue.
    /// </summary>
    internal sealed class Channel : InternalDocuments.Channel
    {
      public Unit Unit { get; set; }
    }

    /// <summary>
    /// Legacy unit codes as stored on old channels; the migration casts them by number to
    /// Qualefen.Data.Unit, so each member's numeric value has to stay as it is.
    /// </summary>
    internal enum Unit
    {
      Default = 0,
      SI = 1,
      UserDefined = 2,
      Metre = 3,
      Feet = 4,
      Inch = 5,
      Mile = 6,
      Kilometre = 7,
      Millimetre = 8,
      NauticalMile = 9,
      Fathom = 10,
      Micrometre = 11,
      Centimetre = 12,
      Yard = 13,
      Metre_3 = 14,
      Litre = 15,
      Gallon = 16,
      USGallon = 17,
      USPint = 18,
      CC = 19,
      CubicInch = 20,
      CubicFoot = 21,
      Mps = 22,
      Mph = 23,
      Fps = 24,
      Kph = 25,
      Ips = 26,
      MMps = 27,
      Fpm = 28,
      Mach = 29,
      Knot = 30,
      Kelvin = 31,
      Centigrade = 32,
      Fahrenheit = 33,
      DeltaKelvin = 34,
      DeltaCentigrade = 35,
      DeltaFahrenheit = 36,
      Second = 37,
      Minute = 38,
      Hour = 39,
      Microsecond = 40,
      Millisecond = 41,
      Nanosecond = 42,
      Radian = 43,
      Degree = 44,
      DegreeAtdc = 45,
      DegreeBtdc = 46,
      RadianPerSecond = 47,
      Rpm = 48,
      Rps = 49,
      DegreesPerSecond = 50,
      Krpm = 51,
      Pascal = 52,
      Psi = 53,
      InHg = 54,
      Bar = 55,
      Millibar = 56,
      Kilopascal = 57,
      InH2O = 58,
      MegaPascal = 59,
      Mps_2 = 60,
      g = 61,
      Fps_2 = 62,
      MMps_2 = 63,
      Volt = 64,
      Millivolt = 65,
      Microvolt = 66,
      Kilovolt = 67,
      Amp = 68,
      Milliamp = 69,
      Microamp = 70,
      Kilogram = 71,
      Milligram = 72,
      Pound = 73,
      Gram = 74,
      Tonne = 75,
      Ton = 76,
      USTon = 77,
      Newton = 78,
      KilogramForce = 79,
      PoundForce = 80,
      TonneForce = 81,
      TonForce = 82,
      USTonForce = 83,
      NewtonMetre = 84,
      KilogramForceMetre = 85,
      PoundalFoot = 86,
      PoundForceFoot = 87,
      PartsPerOne = 88,
      Percent = 89,
      PartsPerMillion = 90,
      MetrePerCubicMetre = 91,
      USMpg = 92,
      KilometrePerLitre = 93,
      Mpg = 94,
      Watt = 95,
      Kilowatt = 96,
      Horsepower = 97,
      FootPoundalPerSecond = 98,
      CaloriePerSecond = 99,
      KilocaloriePerSecond = 100,
      Joule = 101,
      KilowattHour = 102,
      FootPoundal = 103,
      Calorie = 104,
      Kilocalorie = 105,
      UnixSeconds = 106,
      Ohm = 107,
      MegaOhm = 108,
      KiloOhm = 109,
      Milliohm = 110,
      Hertz = 111,
      Megahertz = 112,
      Kilohertz = 113,
      Radianps_2 = 114,
      Degreeps_2 = 115
    }

    internal enum Quantity
    {
      UserType = 0,
      Length = 1,
      Volume = 2,
      Velocity = 3,
      Temperature = 4,
      RelativeTemperature = 5,
      Time = 6,
      Angle = 7,
      AngularVelocity = 8,
      Pressure = 9,
      Acceleration = 10,
      Voltage = 11,
      Current = 12,
      Mass = 13,
      Force = 14,
      Torque = 15,
      UnitOne = 16,
      FuelConsumption = 17,
      Power = 18,
      Energy = 19,
      UnixTime = 20,
      Resistance = 21,
      Frequency = 22,
      AngularAcceleration = 23,
      Area = 24,
      VolumetricFlowRate = 25
    }
  }
}
