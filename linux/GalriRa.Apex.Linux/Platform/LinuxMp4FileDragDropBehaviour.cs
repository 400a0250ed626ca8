// Linux counterpart of the Windows head's WindowsMp4FileDragDropBehaviour (WinUI drops carrying
// files): the input stand-in's `drop <path>` drops a file on the drop view of a shown page, and the
// path goes to the core behaviour's OnFileDropped.
using GalriRa.Apex.Core.Controls;

namespace GalriRa.Apex.Linux.Platform;

public class LinuxMp4FileDragDropBehaviour : Mp4FileDragDropBehaviour
{
    private static readonly List<LinuxMp4FileDragDropBehaviour> s_behaviours = [];

    public LinuxMp4FileDragDropBehaviour(View dropView) : base(dropView)
    {
        lock (s_behaviours)
            s_behaviours.Add(this);
    }

    /// <summary>
    /// Drops the file on the first shown drop view that takes it.
    /// </summary>
    public static bool Drop(ISet<Element> shown, string path)
    {
        LinuxMp4FileDragDropBehaviour[] behaviours;
        lock (s_behaviours)
            behaviours = s_behaviours.Where(b => shown.Contains(b.DropView)).ToArray();
        return behaviours.Any(behaviour => behaviour.OnFileDropped(path));
    }

    protected override void Dispose(bool disposing)
    {
        lock (s_behaviours)
            s_behaviours.Remove(this);
        base.Dispose(disposing);
    }
}
