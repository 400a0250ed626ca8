/*
 * Group of radio items with one settable selected item.
 */
using System.Collections.Generic;

namespace GalriRa.UI.Presentation
{
    public interface IRadioSetting
    {
        IReadOnlyList<IRadioItem> ItemsSource { get; }

        IRadioItem SelectedItem { get; set; }
    }
}
