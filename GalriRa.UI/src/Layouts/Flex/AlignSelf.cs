namespace GalriRa.UI.Layouts.Flex;

/// <summary>
/// Auto is 0 and is therefore the default, deferring to the parent.
/// </summary>
internal enum AlignSelf
{
    /// <summary>
    /// Use the align items of the parent item
    /// </summary>
    Auto,
    Stretch,
    Center,
    Start,
    End,
}
