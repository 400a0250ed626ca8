/*
 * A single statistic prepared for display: an optional position and an optional value, with Update
 * taking the unit to use.
 */
#region Usings
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public interface ICoachingStatisticViewModel
{
    #region Public Properties
    IGpsPoint? Point { get; }
    double? Value { get; }
    #endregion

    #region Public Methods
    void Update(UnitTag? unit);
    #endregion
}
