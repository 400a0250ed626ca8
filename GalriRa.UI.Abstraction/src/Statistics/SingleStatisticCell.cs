/*
 * View-model cell for one statistic value. It holds highlighted, dimmed and busy flags, each
 * raising change notification through SetProperty. The Value setter also raises ValueChanged,
 * which rows use to start a new highlight pass.
 */
using System;
using Qualefen.Data;
using Qualefen.Presentation;

namespace GalriRa.UI.Statistics
{
	/// <summary>
	/// Provides the default implementation of <see cref="ISingleStatisticCell"/>.
	/// </summary>
	public class SingleStatisticCell : NotificationObject, ISingleStatisticCell
	{
		#region Fields
		
		private bool m_isHighlighted;
		private IMeasurement m_value;
		private bool m_isBusy;
		private bool m_isDimmed;

		#endregion

		#region ISingleStatisticCell

		/// <inheritdoc/>
		public bool IsHighlighted
		{
			get => m_isHighlighted;
			set => SetProperty(ref m_isHighlighted, value);
		}
				
		/// <inheritdoc/>
		public bool IsDimmed
		{
			get => m_isDimmed;
			set => SetProperty(ref m_isDimmed, value);
		}

		public IMeasurement Value
		{
			get => m_value;
			set
			{
				// ValueChanged fires only when SetProperty returns true, and it fires after the
				// field has been updated.
				if (SetProperty(ref m_value, value))
				{
					ValueChanged?.Invoke(this, value);
				}
			}
		}

		/// <inheritdoc/>
		public event EventHandler<IMeasurement> ValueChanged;

		/// <inheritdoc/>
		public bool IsBusy
		{
			get => m_isBusy;
			set => SetProperty(ref m_isBusy, value);
		}

		#endregion
	}		
}
