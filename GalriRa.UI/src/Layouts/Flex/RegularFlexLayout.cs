using Qualefen.Extensions;
using System;

namespace GalriRa.UI.Layouts.Flex;

/// <summary>
/// This is a Flex layout with a slight modification. Instead of letting the relation between items defined by their
/// ShrinkRatio, this layout ensures that all items have similar length during the adjustment phase. Note that this
/// adjustment only affects the main axis size for all children.
/// </summary>
public class RegularFlexLayout : FlexLayout
{
    public RegularFlexLayout()
    {
        Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap;
    }

    /// <summary>
    /// Gives every non-null child the largest main-axis size found, so tiles come out equal: sizes
    /// 40, 60 and 50 all become 60. Cross-axis sizes are left as they are.
    /// </summary>
    protected virtual void AdjustChildSizes(float[][] childSelfSizes, uint mainAxisIndex, uint crossAxisIndex)
    {
        childSelfSizes.ThrowIfNull();

        var maxSize = -1.0f;
        foreach (var size in childSelfSizes)
        {
            if (size == null)
            {
                continue;
            }
            var sizeForAxis = size[mainAxisIndex];
            maxSize = Math.Max(maxSize, sizeForAxis);
        }

        // Nothing to equalize when the array is empty or every entry is null.
        if (maxSize < 0.0f)
        {
            return;
        }

        foreach (var size in childSelfSizes)
        {
            if (size == null)
            {
                continue;
            }
            size[mainAxisIndex] = maxSize;
        }
    }
}
