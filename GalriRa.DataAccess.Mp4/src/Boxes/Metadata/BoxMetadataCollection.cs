/*
 * Stores box metadata both in insertion order and grouped by FourCC, so a direct lookup is a
 * dictionary hit while recursive searches walk each entry's Children collection depth-first. Every
 * search checks a collection's own FourCC index first and only then descends into the children of
 * its entries, in insertion order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Extensions;


namespace GalriRa.DataAccess.Mp4.Boxes.Metadata;

public class BoxMetadataCollection : IBoxMetadataCollection
{
    /// <summary>
    /// Duplicate FourCCs are allowed: each box goes into both the ordered list and its FourCC's
    /// list, so a FourCC list exists only once it holds at least one box.
    /// </summary>
    public void Add(BoxMetadata boxMetadata)
    {
        if (boxMetadata == null)
        {
            throw new ArgumentNullException(nameof(boxMetadata));
        }

        if (!m_fourCCBoxes.TryGetValue(boxMetadata.FourCC, out var boxes))
        {
            boxes = new List<BoxMetadata>();
            m_fourCCBoxes.Add(boxMetadata.FourCC, boxes);
        }

        m_boxes.Add(boxMetadata);
        boxes.Add(boxMetadata);
    }

    /// <summary>
    /// Returns (false, null) when no box with that FourCC was added; the list handed back is the
    /// same object that later Add calls extend.
    /// </summary>
    public (bool found, IReadOnlyList<BoxMetadata>? boxes) TryGet(string fourCC)
    {
        fourCC.ThrowIfNullOrWhiteSpace();

        return (m_fourCCBoxes.TryGetValue(fourCC, out var boxes), boxes);
    }

    public BoxMetadata? GetFirstOrDefault(string fourCC)
    {
        fourCC.ThrowIfNullOrWhiteSpace();

        BoxMetadata? boxMetadata = null;

        var (found, boxesMetadata) = TryGet(fourCC);
        if (found)
        {
            boxMetadata = boxesMetadata!.FirstOrDefault();
        }

        return boxMetadata;
    }

    /// <summary>
    /// If this collection directly holds the FourCC, its first such box is returned; otherwise
    /// children are searched in insertion order and the first subtree holding a match supplies the
    /// result.
    /// </summary>
    public BoxMetadata? GetRecursiveFirstOrDefault(string fourCC)
    {
        var boxes = new List<BoxMetadata>();
        GetRecursiveBoxes(this, boxes, fourCC, true);

        return boxes.FirstOrDefault();
    }

    /// <summary>
    /// Collects every match at any depth, descending even into matching boxes; a collection's
    /// direct matches come before any found beneath it.
    /// </summary>
    public IEnumerable<BoxMetadata> GetRecursiveBoxes(string fourCC)
    {
        var boxes = new List<BoxMetadata>();
        GetRecursiveBoxes(this, boxes, fourCC);

        return boxes;
    }

    /// <summary>
    /// Yields one key per distinct requested FourCC, null where none exists at any depth;
    /// ("moov","trak","moov") yields two keys.
    /// </summary>
    public IReadOnlyDictionary<string, BoxMetadata?> GetRecursiveFirstsOrDefaults(params string[] fourCCs)
    {
        if (fourCCs == null)
        {
            throw new ArgumentNullException(nameof(fourCCs));
        }

        var boxes = new Dictionary<string, BoxMetadata?>();

        // Duplicates collapse here, so the count that ends the walk early is the number of
        // distinct FourCCs.
        var non_iterated_fourCCs = new HashSet<string>(fourCCs);

        // Found FourCCs are removed from this shared set, so a shallower match is never
        // overwritten by a deeper one.
        GetRecursiveFirstOrDefaults(non_iterated_fourCCs, this, boxes, non_iterated_fourCCs.Count);

        // Adds null for each FourCC the walk never found, so every requested key is present in the
        // result.
        foreach (var fourCC in fourCCs)
        {
            if (!boxes.ContainsKey(fourCC))
            {
                boxes[fourCC] = null;
            }
        }

        return boxes;
    }

    public IEnumerator<BoxMetadata> GetEnumerator()
    {
        return m_boxes.GetEnumerator();
    }

    /// <summary>
    /// With findOne set, a collection that has direct matches adds all of them and skips its own
    /// children; other branches are still searched, so callers take the first element.
    /// </summary>
    private static void GetRecursiveBoxes(IReadOnlyBoxMetadataCollection candidateBoxes, List<BoxMetadata> matchingBoxes, string fourCC, bool findOne = false)
    {
        var foundBoxes = candidateBoxes.TryGet(fourCC);
        if (foundBoxes.found)
        {
            matchingBoxes.AddRange(foundBoxes.boxes!);
            if (findOne)
            {
                return;
            }
        }

        foreach (var candidateBox in candidateBoxes)
        {
            var children = candidateBox.Children;
            if (children != null)
            {
                GetRecursiveBoxes(children, matchingBoxes, fourCC, findOne);
            }
        }
    }

    /// <summary>
    /// Checks each FourCC still in the shared set at this level before recursing, removing each one
    /// that is found.
    /// </summary>
    private static void GetRecursiveFirstOrDefaults(HashSet<string> fourCCs, IReadOnlyBoxMetadataCollection candidateBoxes,
        IDictionary<string, BoxMetadata?> matchingBoxes, int fourCCsCount)
    {
        // Iterates a copy because found FourCCs are removed from the set inside this loop.
        foreach (var fourCC in fourCCs.ToArray())
        {
            var foundBoxes = candidateBoxes.TryGet(fourCC);
            if (foundBoxes.found)
            {
                var nextBox = foundBoxes.boxes!.FirstOrDefault();
                if (nextBox != null)
                {
                    matchingBoxes[fourCC] = nextBox;
                    fourCCs.Remove(fourCC);
                }

                // Once every distinct FourCC has a match this call returns; later recursion finds
                // an empty set and records nothing.
                if (matchingBoxes.Count == fourCCsCount)
                {
                    return;
                }
            }
        }

        foreach (var candidateBox in candidateBoxes)
        {
            var children = candidateBox.Children;
            if (children != null)
            {
                GetRecursiveFirstOrDefaults(fourCCs, children, matchingBoxes, fourCCsCount);
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Index and Count span all boxes in insertion order, whatever their FourCC.
    /// </summary>
    public BoxMetadata this[int index] => m_boxes[index];

    public int Count => m_boxes.Count;

    /// <summary>
    /// Keys use the dictionary's default ordinal, case-sensitive string comparison.
    /// </summary>
    private readonly Dictionary<string, List<BoxMetadata>> m_fourCCBoxes = new();

    private readonly List<BoxMetadata> m_boxes = new();
}
