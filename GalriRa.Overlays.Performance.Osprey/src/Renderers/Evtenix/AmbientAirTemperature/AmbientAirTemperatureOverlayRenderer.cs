namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.AmbientAirTemperature;

/// <summary>
/// A renderer for <see cref="IAmbientAirTemperatureOverlay"/>.
/// </summary>
public class AmbientAirTemperatureOverlayRenderer : AmbientAirTemperatureOverlayRendererBase
{
	/// <summary>
	/// The font family, size, line height and bottom padding are design units that are passed
	/// unchanged to the base renderer, which does all of the layout and drawing.
	/// </summary>
	private const string s_fontFamily = "gm_font_family_meltadex_zerv_light";
	private const float s_fontSize = 9;
	private const float s_height = 10.89f;
	private const float s_bottomTextPadding = 2f;

	/// <summary>
	/// Initializes a new instance of the <see cref="AmbientAirTemperatureOverlayRenderer"/> class.
	/// </summary>
	/// <param name="textStyleFactory">
	/// The factory that creates <see cref="ITextStyle"/>.
	/// </param>
	/// <param name="unitsDatabaseService">
	/// The units database service.
	/// </param>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="textStyleFactory"/> is <see langword="null"/>.
	/// </exception>
	/// <exception cref="ArgumentNullException">
	/// Rises when <paramref name="unitsDatabaseService"/> is <see langword="null"/>.
	/// </exception>
	public AmbientAirTemperatureOverlayRenderer(Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService) : base(textStyleFactory, unitsDatabaseService, s_fontFamily, s_fontSize, s_height, s_bottomTextPadding)
	{
	}
}
