using Qualefen.Extensions;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Presentation
{
	/// <summary>
	/// Defines a view that provides a binding context for a <see cref="ContentPage"/>.
	/// </summary>
	[ContentProperty(nameof(Template))]
	public class PagedView : BindableObject, IPagedView
	{
		#region Template
		/// <summary>
		/// Backing <see cref="BindableProperty"/> for the <see cref="Template"/> property.
		/// </summary>
		public static readonly BindableProperty TemplateProperty = BindableProperty.Create(nameof(Template), typeof(DataTemplate), typeof(PagedView),
																						   null,
																						   BindingMode.OneWay);

		/// <inheritdoc/>
		public DataTemplate Template
		{
			// Unset returns null, the default given to the backing property.
			get => (DataTemplate)GetValue(TemplateProperty);
			set => SetValue(TemplateProperty, value);
		}
		#endregion

		#region ViewModel
		/// <summary>
		/// Backing <see cref="BindableProperty"/> for the <see cref="ViewModel"/> property.
		/// </summary>
		public static readonly BindableProperty ViewModelProperty = BindableProperty.Create(nameof(ViewModel), typeof(object), typeof(PagedView),
																						   null,
																						   BindingMode.OneWay);

		/// <summary>
		/// Gets or sets the view model of the paged view.
		/// </summary>
		public object? ViewModel
		{
			// Stored as a plain bindable value; nothing here creates, initializes or disposes the
			// view model.
			get => GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}
		#endregion

		/// <inheritdoc/>
		object? IPagedView.BindingContext
		{
			// Explicit implementation so callers holding only the interface can read and set the
			// inherited BindableObject binding context.
			get => BindingContext;
			set => BindingContext = value;
		}
	}
}
