namespace GalriRa.Overlays.Performance.Common.Overlays;

/// <summary>
/// A vehicle speed overlay.
/// </summary>
public class VehicleSpeedOverlay : SingleChannelOverlay, IVehicleSpeedOverlay
{
	/// <summary>
	/// Previously stored raw speed value, kept to update the converted value when the
	/// unit changes.
	/// </summary>
	private double m_rawSpeed;

	/// <summary>
	/// The <see cref="IUnitsDatabaseService"/> instance.
	/// </summary>
	private readonly IUnitsDatabaseService m_unitsDatabaseService;

	/// <summary>
	/// The <see cref="IChannelStore"/> instance.
	/// </summary>
	private readonly IChannelStore m_channelStore;

	/// <summary>
	/// The default speed unit.
	/// </summary>
	private readonly UnitTag m_rawSpeedUnit = UnitTags.VelocitySI;

	/// <inheritdoc cref="VehicleSpeedOverlay"/>
	public VehicleSpeedOverlay(
		IUnitsDatabaseService unitsDatabaseService,
		IChannelStore channelStore,
		IOverlaysUnitSchemeProvider overlaysUnitSchemeProvider,
		bool readDatum)
		: base(
			ChannelTags.Speed.Value,
			overlaysUnitSchemeProvider,
			OverlayTags.Speed,
			readDatum ? OverlayDataSource.Datum : OverlayDataSource.Primary)
	{
		// Starts in the raw SI unit so ConvertSpeed is an identity conversion until UpdateUnit
		// picks a scheme unit.
		Unit = m_rawSpeedUnit;
		m_unitsDatabaseService = unitsDatabaseService.ThrowIfNull(nameof(unitsDatabaseService));
		m_channelStore = channelStore.ThrowIfNull(nameof(channelStore));
	}

	#region IVehicleOverlay implementation

	/// <inheritdoc/>
	public double Speed { get; private set; }

	/// <inheritdoc/>
	public UnitTag Unit { get; private set; }
	#endregion IVehicleOverlay implementation

	#region SingleChannelOverlay overrides

	/// <inheritdoc/>
	protected override bool OnNewChannelValue(
		OverlayValue? value,
		bool isDatum)
	{
		// The raw value is kept even when the converted speed does not change, so a later unit
		// switch converts the latest sample.
		m_rawSpeed = value.HasValue ? value.Value.Value : double.NaN;

		double convertedSpeed = ConvertSpeed(m_rawSpeed);
		// NaN never equals the previous value, so missing samples always report a change.
		if (convertedSpeed != Speed)
		{
			Speed = convertedSpeed;
			return true;
		}

		return false;
	}

	/// <inheritdoc/>
	protected override bool UpdateUnit(UnitSchemeTag unitSchemeTag)
	{
		// With no channel metadata, or no unit for the scheme, speed is shown in the raw SI unit.
		UnitTag unit = m_rawSpeedUnit;

		(bool got, IChannelMetadata? metadata) = m_channelStore.TryGetChannelMetadata(ChannelTags.Speed.Value);
		if (got)
		{
			// Try to get the overlays unit or just fallback to the raw value unit.
			unit = metadata!.GetUnitFor(unitSchemeTag) ?? m_rawSpeedUnit;
		}

		if (Unit != unit)
		{
			Unit = unit;
			// Reconverts the stored raw sample right away, so the display matches the new unit
			// without waiting for the next value.
			Speed = ConvertSpeed(m_rawSpeed);
			return true;
		}

		return false;
	}
	#endregion SingleChannelOverlay overrides

	/// <summary>
	/// Converts the speed from the raw value to the expected output.
	/// </summary>
	/// <param name="rawSpeed">The raw speed value to convert</param>
	/// <returns>Converted raw speed value.</returns>
	private double ConvertSpeed(double rawSpeed)
	{
		// NaN marks a missing sample and is passed through unchanged instead of being converted.
		if (double.IsNaN(rawSpeed))
		{
			return rawSpeed;
		}

		return m_unitsDatabaseService.Convert(rawSpeed, m_rawSpeedUnit, Unit);
	}
}
