/*
 * Exposes the app's theme, where Default is the only Theme value.
 */
namespace GalriRa.Apex.Core.Themes;

public interface IThemedApp
{
    Theme AppTheme { get; }
}

public enum Theme
{
    Default,
}
