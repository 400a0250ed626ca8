/*
 * Loads a picture from a stream; disposing the Owned wrapper releases it.
 */
using System.IO;

using Autofac.Features.OwnedInstances;

namespace GalriRa.Drawing
{
    public delegate Owned<IPicture> PictureFactory(Stream stream);
}
