/*
 * Reads a metadata keys box: after version and flags comes an entry count, then each key as a
 * 32-bit size, a 32-bit namespace code and size minus 8 value bytes. The injected factory builds
 * each key from its namespace code and raw value, and the keys are returned in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Qualefen;
using Qualefen.Attributes;
using Qualefen.IO;


namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class QuickTimeMetadataItemKeysBoxReader : FullBoxReader<QuickTimeMetadataItemKeysBox>, IQuickTimeMetadataItemKeysBoxReader
{
    private readonly QuickTimeMetadataKeyFactory m_quickTimeMetadataKeyFactory;
    /// <summary>
    /// Bytes of key_size plus key_namespace that each entry's size already counts before its value.
    /// </summary>
    private const int s_valueSize = 8;

    public QuickTimeMetadataItemKeysBoxReader(QuickTimeMetadataKeyFactory quickTimeMetadataKeyFactory,
        IFullBoxComponentsReader fullBoxComponentsReader) : base(fullBoxComponentsReader)
    {
        m_quickTimeMetadataKeyFactory = quickTimeMetadataKeyFactory ?? throw new ArgumentNullException(nameof(quickTimeMetadataKeyFactory));
    }

    protected override QuickTimeMetadataItemKeysBox Read(
        [ValidatedNotNull] IStreamReader streamReader, 
        byte version, 
        [ValidatedNotNull] IReadOnlyList<byte> flags)
    {
        /*              unsigned int(32)    entry_count;                    */
        var entriesCount = streamReader.ReadUnsignedInt();

        var metadataKeys = new List<IQuickTimeMetadataKey>();

        //              from => http://developer.apple.com/library/mac/#documentation/QuickTime/QTFF/Metadata/Metadata.html#//apple_ref/doc/uid/TP40000939-CH1-SW39
        for (uint entryIndex = 0; entryIndex < entriesCount; entryIndex++)
        {
            /*                      unsigned int(32)    key_size;       */
            var entrySize = streamReader.ReadUnsignedInt();
            /*                      unsigned int(32)    key_namespace;  */
            var entryNameCode = streamReader.ReadUnsignedInt();

            //              the key value size is the total size of the entry
            //              minus the size of key_size and key_namespace (both of 4 bytes)
            if (entrySize < s_valueSize)
            {
                // Thrown after size and namespace were already read, since a size below 8 cannot
                // cover those two fields and the subtraction below would wrap around.
                throw new InvalidDataException($"Metadata key entry size {entrySize} is smaller than {s_valueSize}.");
            }

            // Example: entrySize 12 gives 4 value bytes; exactly 8 gives an empty value array.
            var entryValueSize = entrySize - s_valueSize;
            var entryValue = new byte[entryValueSize];
            /*                      unsigned char   key_value[key_size-8]; */
            streamReader.ReadRawBytes(entryValue);

            // Whatever key the factory returns is stored unchanged, in file order.
            metadataKeys.Add(m_quickTimeMetadataKeyFactory(entryNameCode, entryValue));
        }

        return new QuickTimeMetadataItemKeysBox(flags, version, metadataKeys.ToArray());
    }
}
