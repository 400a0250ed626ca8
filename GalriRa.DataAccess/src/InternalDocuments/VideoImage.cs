/*
 * Stored video image: a file name and a position in time.
 */
namespace GalriRa.DataAccess.InternalDocuments;

public class VideoImage
{
    public string FileName { get; set; }

    public TimeSpan Position { get; set; }
}
