using System.Collections.Generic;

using Qualefen.Extensions;

namespace GalriRa.Apex.Core.Controls
{
    /// <summary>Specialised <see cref="Microsoft.Maui.Controls.Button"/> cycling through a collection of items via its command.</summary>
    /// <remarks>
    /// <see cref="Microsoft.Maui.Controls.Button.CommandParameter"/> is kept set to the item following <see cref="SelectedItem"/> within
    /// <see cref="ItemsSource"/>, wrapping round to the first item after the last one.
    /// </remarks>
    public class CyclicButton<T> : Microsoft.Maui.Controls.Button
    {
        #region Properties
        /// <summary>Identify the corresponding <see cref="Microsoft.Maui.Controls.BindableProperty"/> for <see cref="SelectedItem"/>.</summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty SelectedItemProperty =
            Microsoft.Maui.Controls.BindableProperty.Create(nameof(SelectedItem), typeof(T), typeof(CyclicButton<T>), default(T), Microsoft.Maui.Controls.BindingMode.TwoWay,
                propertyChanged: (Microsoft.Maui.Controls.BindableObject bindableObject, object _, object newValue) =>
                {
                    // The property is registered with this control as its owner type, so the cast
                    // targets the control the change belongs to.
                    CyclicButton<T> @this = bindableObject as CyclicButton<T>;
                    // The next item depends on both properties, so it is recomputed whenever
                    // either one changes. This one reads the current collection.
                    @this.UpdateCommandParameter((T)newValue, @this.ItemsSource);
                });

        /// <summary>Get or set the bound enumerable value being "selected" via successive command execution.</summary>
        public T SelectedItem
        {
            get { return (T)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>Identify the corresponding <see cref="Microsoft.Maui.Controls.BindableProperty"/> for <see cref="ItemsSource"/>.</summary>
        public static readonly Microsoft.Maui.Controls.BindableProperty ItemsSourceProperty =
           Microsoft.Maui.Controls.BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<T>), typeof(CyclicButton<T>), default(IEnumerable<T>), Microsoft.Maui.Controls.BindingMode.TwoWay,
                propertyChanged: (Microsoft.Maui.Controls.BindableObject bindableObject, object _, object newValue) =>
                {
                    // The new collection comes from the callback argument, because the changed
                    // value is passed in here alongside the current selection.
                    CyclicButton<T> @this = bindableObject as CyclicButton<T>;
                    @this.UpdateCommandParameter(@this.SelectedItem, newValue as IEnumerable<T>);
                });

        /// <summary>Get or set the collection of enumerable items from which <see cref="SelectedItem"/> may bind.</summary>
        public IEnumerable<T> ItemsSource
        {
            get { return (IEnumerable<T>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        #endregion

        #region Private Methods
        /// <summary>Update <see cref="Microsoft.Maui.Controls.Button.CommandParameter"/> with the next enumerable value to be cycled to within the collection.</summary>
        /// <remarks>
        /// The <see cref="Microsoft.Maui.Controls.Button.Command"/> at the consuming callsite must still assign the resultant enumerable value to <see cref="SelectedItem"/>.
        /// </remarks>
        private void UpdateCommandParameter(T selectedItem, IEnumerable<T> itemsSource)
        {
            // If the collection is null, propagate to the presenting command parameter and avoid further handling.
            if (itemsSource == null)
            {
                // With no collection there is nothing to cycle to, so the parameter is cleared
                // rather than left pointing at a stale item.
                CommandParameter = null;
                return;
            }

            // If the presented value is null, forward the first enumerable item.
            if (selectedItem == null)
            {
                // With nothing selected, the first press selects the first item. An empty
                // collection gives the type's default value.
                CommandParameter = itemsSource.FirstOrDefault();
                return;
            }

            // Find the index of the enumerable item and find the next index having selected this one.
            int nextIndex = itemsSource.IndexOf(selectedItem) + 1;
            // Stepping past the last item wraps to index 0. For example, with three items and the
            // last one selected, nextIndex is 3, which equals the count, so the first item is
            // chosen.
            CommandParameter = itemsSource.ElementAtOrDefault(nextIndex == itemsSource.Count() ? 0 : nextIndex);
        }
        #endregion
    }
}
