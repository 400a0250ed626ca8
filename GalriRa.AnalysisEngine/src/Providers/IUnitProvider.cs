using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.Providers
{
	/// <summary>
	/// Defines a provider of the unit that its data is expressed in.
	/// </summary>
	public interface IUnitProvider
	{
		/// <summary>
		/// The unit of the data.
		/// </summary>
		UnitTag UnitTag
		{ get; }
	}
}
