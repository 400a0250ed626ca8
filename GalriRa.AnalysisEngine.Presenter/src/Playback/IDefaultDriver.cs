using Qualefen.Playback;

namespace GalriRa.AnalysisEngine.Presenter.Playback;

/// <summary>
/// A contract of the default driver that emulates drive time using a generic timer.
/// </summary>
public interface IDefaultDriver : IPlayable, IDisposable
{
	/// <summary>
	/// Resumes the driver.
	/// </summary>
	void Resume();

	/// <summary>
	/// Suspends the driver.
	/// </summary>
	void Suspend();
}
