/*
 * Parses the body of an edit list full box. It reads a 32-bit entry count, then decodes that many
 * entries with the injected entry reader, and returns them with the given version and flags as an
 * EditListBox.
 */
using System;
using System.Collections.Generic;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers;

public class EditListBoxReader : FullBoxReader<EditListBox>, IEditListBoxReader
{
    private readonly IEditListEntryReader m_editListEntryReader;

    public EditListBoxReader(
        IEditListEntryReader editListEntryReader,
        IFullBoxComponentsReader fullBoxComponentsReader)
        : base(fullBoxComponentsReader)
    {
        // A null entry reader is rejected at construction, so Read can use the field without
        // checking it.
        m_editListEntryReader = editListEntryReader ?? throw new ArgumentNullException(nameof(editListEntryReader));
    }

    protected override EditListBox Read(
        [ValidatedNotNull]IStreamReader streamReader,
        byte version,
        [ValidatedNotNull]IReadOnlyList<byte> flags)
    {
        var count = streamReader.ReadUnsignedInt();

        var editListEntries = new List<EditListEntry>();
        for (uint i = 0; i < count; i++)
        {
            // Entries are read one after another from the same stream, with the box version passed
            // to each read. Each entry starts where the previous read left the stream.
            editListEntries.Add(m_editListEntryReader.Read(streamReader, version));
        }

        return new EditListBox(flags, version, editListEntries);
    }
}
