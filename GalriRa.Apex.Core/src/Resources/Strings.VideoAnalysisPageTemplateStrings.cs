namespace GalriRa.Apex.Core.Resources;

public partial class Strings
{
    /// <summary>
    /// The texts of the video analysis page's play/pause control.
    /// </summary>
    public static class VideoAnalysisPageTemplateStrings
    {
        public static string PlayText => Pages_Workspace_PlayPause_Tooltip_Play;

        public static string PauseText => Pages_Workspace_PlayPause_Tooltip_Pause;
    }
}
