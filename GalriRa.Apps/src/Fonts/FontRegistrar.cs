/*
 * Resolves a font name to a local file path, asking the subclass for the font's location, a cache
 * file path and a read stream. The first request for a font copies its bytes into the cache file
 * under a lock shared by every instance. Each instance then remembers the path, or null when no
 * location or cache path is found, so later calls skip the work.
 */
using GalriRa.Drawing;
using System.Collections.Concurrent;
using System.IO;

namespace GalriRa.Apps.Fonts;

public abstract class FontRegistrar : IFontRegistrar
{
    // Objects

    private readonly ConcurrentDictionary<string, string?> m_cachedFontPaths = new ConcurrentDictionary<string, string?>();
    private static readonly object s_lock = new object();

    // Public methods

    public (bool FontExists, string? FilePath) HasFont(string font)
    {
        // Two threads can both miss and resolve the same font; TryAdd keeps the first result.
        if (!m_cachedFontPaths.TryGetValue(font, out var fontPath))
        {
            fontPath = GetFontFile(font);

            m_cachedFontPaths.TryAdd(font, fontPath);
        }

        return (fontPath != default, fontPath);
    }

    // Private methods

    private string? GetFontFile(string font)
    {
        var fontLocation = GetFontLocation(font);

        if (fontLocation is null)
        {
            return null;
        }

        lock (s_lock)
        {
            var cachedFilePath = GetFontCachedFilePath(fontLocation);

            if (cachedFilePath is null)
            {
                return null;
            }

            if (!File.Exists(cachedFilePath))
            {
                // Copying to a temporary file and then moving it means the cached path never holds
                // a partly written font.
                var tempFilePath = cachedFilePath + ".tmp";

                using (var readStream = ReadFont(fontLocation, cachedFilePath))
                using (var writeStream = File.Create(tempFilePath))
                {
                    readStream.CopyToAsync(writeStream).Wait();
                }

                File.Move(tempFilePath, cachedFilePath);
            }

            return cachedFilePath;
        }
    }

    protected abstract string? GetFontLocation(string font);

    protected abstract string? GetFontCachedFilePath(string fontLocation);

    protected abstract Stream ReadFont(string fontLocation, string cachedFilePath);
}
