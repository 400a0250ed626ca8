using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;

namespace GalriRa.UI.TemplateSelectors
{
    /// <summary>
    /// A <see cref="DataTemplateSelector"/> that selects a <see cref="DataTemplate"/> based on the specified type.
    /// </summary>
    [ContentProperty(nameof(Configuration))]
    public class TypewiseDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets the list containing type-to-template configuration pairs.
        /// </summary>
        public IList<object> Configuration { get; } = new List<object>();

        /// <inheritdoc />
        protected override DataTemplate? OnSelectTemplate(object? item, BindableObject container)
        {
            DataTemplate? template = null;
            
            if (item is not null)
            {
                Type type = item.GetType();

                // Pairs are checked in configuration order and the first match wins, so a more
                // specific type must come before its base types.
                foreach ((Type requiredType, DataTemplate configTemplate) in GetTemplates())
                {
                    // In case the required type is the same as the item's type, or the required type is one of the base
                    // types of the item's type, we use this template.
                    if (requiredType.IsAssignableFrom(type))
                    {
                        template = configTemplate;
                        break;
                    }
                }
            }

            // Stays null when the item is null or no configured type matches it.
            return template;
        }

        /// <summary>
        /// Converts the configuration into pairs of:
        /// 1) a <see cref="Type"/> that represents the type of the <see cref="Microsoft.Maui.Controls.ItemsView.ItemsSource"/> from which the template will be used, and
        /// 2) the <see cref="DataTemplate"/> that will be used for a source item of the given <see cref="System.Type"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when an error was encountered during the enumeration of the raw entries.</exception>
        private IEnumerable<(Type, DataTemplate)> GetTemplates()
        {
            const string configuration = nameof(Configuration);
            const string type = nameof(Type);
            const string template = nameof(DataTemplate);

            int count = Configuration.Count;

            // Entries are flat pairs (type, template, type, template, ...), so an odd count means
            // a type without a template; e.g. 5 entries is rejected before any matching.
            if ((count & 1) != 0)
                throw new InvalidOperationException($"{configuration} does not contain an even number of elements.");

            // The configuration is re-validated on every template selection because the iterator
            // is lazy and nothing is cached.
            for (int i = 0; i < count; i += 2)
            {
                // An entry of the wrong kind throws only when enumeration reaches it, so earlier
                // pairs may already have matched and hidden the error.
                Type modelType = Configuration[i] as Type
                    ?? throw new InvalidOperationException($"{configuration}[{i}] is not a {type}.");

                DataTemplate dataTemplate = Configuration[i + 1] as DataTemplate
                    ?? throw new InvalidOperationException($"{configuration}[{i + 1}] is not a {template}.");

                yield return (modelType, dataTemplate);
            }
        }
    }
}
