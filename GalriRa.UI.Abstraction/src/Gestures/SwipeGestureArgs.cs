/*
 * Event argument types for swipe gestures on list items. The shared base holds the item's index
 * and the item itself. Handlers can write back a Cancel flag on the started and reset arguments,
 * and can write back the swipe offset on the ended arguments.
 */
using System;

namespace GalriRa.UI.Gestures
{
	public abstract class ItemEventArgsBase : EventArgs
	{
		/// <exception cref="ArgumentNullException"></exception>
		protected ItemEventArgsBase(int itemIndex, object item)
		{
			ItemIndex = itemIndex;
			// A null item throws, but the index is stored without any range check.
			Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		public int ItemIndex { get; }

		public object Item { get; }
	}

	public class ResetSwipeEventArgs : ItemEventArgsBase
	{
		public ResetSwipeEventArgs(int itemIndex, object item, double swipeOffset) 
			: base(itemIndex, item)
		{
			SwipeOffset = swipeOffset;
		}

		public double SwipeOffset { get; }

		/// <summary>
		/// This is settable so that a handler can write its decision back to the code that raised
		/// the event.
		/// </summary>
		public bool Cancel { get; set; }
	}

	public class SwipeEndedEventArgs : ItemEventArgsBase
	{
		public SwipeEndedEventArgs(int itemIndex, object item, double swipeOffset, SwipeDirection swipeDirection)
			: base(itemIndex, item)
		{
			SwipeOffset = swipeOffset;
			SwipeDirection = swipeDirection;
		}

		/// <summary>
		/// Unlike the reset arguments, the offset here has a public setter, so handlers can change
		/// it.
		/// </summary>
		public double SwipeOffset { get; set; }

		public SwipeDirection SwipeDirection { get; }
	}

	public class SwipeStartedEventArgs : ItemEventArgsBase
	{
		public SwipeStartedEventArgs(int itemIndex, object item, SwipeDirection swipeDirection)
			: base(itemIndex, item)
		{
			SwipeDirection = swipeDirection;
		}

		public SwipeDirection SwipeDirection { get; }
		
		public bool Cancel { get; set; }
	}
}
