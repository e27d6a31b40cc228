/*
 * Keeps a ListBox's selection and a bound IList in step in both directions. Changes raised by the
 * bound collection are copied into the ListBox's SelectedItems, and the ListBox's SelectionChanged
 * events are copied back into the bound list. Two flags mark which direction is being applied, so
 * the change it causes on the other side is not copied back again. String entries stand for list
 * items by their Tag, which lets a list of strings both drive and record the selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
	/// <summary>
	/// Property binding for multiple control selection
	/// </summary>
	public class SelectedItemsBehavior : Behavior<ListBox>
	{
		public static readonly DependencyProperty SelectedItemsProperty =
			DependencyProperty.Register(
				"SelectedItems",
				typeof(IList),
				typeof(SelectedItemsBehavior),
				new UIPropertyMetadata(null, SelectedItemsChanged));

		public static readonly DependencyProperty ViewedProperty =
			DependencyProperty.Register(
				"ViewedItems",
				typeof(IList),
				typeof(SelectedItemsBehavior),
				new UIPropertyMetadata(null));

		/// <summary>
		/// Each flag is set for the whole run of one handler: _isUpdatingTarget during
		/// SourceCollectionChanged and _isUpdatingSource during ListBoxSelectionChanged; each
		/// handler returns early while the other one's flag is set.
		/// </summary>
		private bool _isUpdatingTarget;
		private bool _isUpdatingSource;

		protected override void OnAttached()
		{
			base.OnAttached();

			if (AssociatedObject != null)
				AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
		}

		protected override void OnDetaching()
		{
			if (AssociatedObject != null)
				AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
		}

		public IList SelectedItems
		{
			get { return (IList)GetValue(SelectedItemsProperty); }
			set { SetValue(SelectedItemsProperty, value); }
		}

		public IList ViewedItems
		{
			get { return (IList)GetValue(ViewedProperty); }
			set { SetValue(ViewedProperty, value); }
		}

		/// <summary>
		/// Moves the CollectionChanged subscription from the old bound collection to the new one,
		/// so only the current collection drives the selection; a list that does not implement
		/// INotifyCollectionChanged is never observed.
		/// </summary>
		private static void SelectedItemsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var behavior = o as SelectedItemsBehavior;
			if (behavior == null)
				return;

			var oldValue = e.OldValue as INotifyCollectionChanged;
			var newValue = e.NewValue as INotifyCollectionChanged;

			if (oldValue != null)
			{
				oldValue.CollectionChanged -= behavior.SourceCollectionChanged;
			}
			if (newValue != null)
			{
				newValue.CollectionChanged += behavior.SourceCollectionChanged;
			}
		}

		private void SourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_isUpdatingSource)
				return;

			try
			{
				_isUpdatingTarget = true;

				if (e.OldItems != null)
				{
					foreach (var item in e.OldItems)
					{
						// A string matches every ListBox item whose Tag equals it: removing "A"
						// from the bound list deselects all items tagged "A".
						if (item is string)
						{
							foreach (var i in AssociatedObject.Items)
							{
								if ((i as System.Windows.FrameworkElement).Tag as string == item as string)
									AssociatedObject.SelectedItems.Remove(i);
							}
						}
						else
							AssociatedObject.SelectedItems.Remove(item);
					}
				}

				if (e.NewItems != null)
				{
					foreach (var item in e.NewItems)
					{
						if (item is string)
						{
							foreach (var i in AssociatedObject.Items)
							{
								if ((i as System.Windows.FrameworkElement).Tag as string == item as string)
									AssociatedObject.SelectedItems.Add(i);
							}
						}
						else
							AssociatedObject.SelectedItems.Add(item);
					}
				}

				// A Reset, such as Clear on an ObservableCollection, carries no old items, so the
				// whole selection is cleared here instead.
				if (e.Action == NotifyCollectionChangedAction.Reset)
				{
					AssociatedObject.SelectedItems.Clear();
				}
			}
			finally
			{
				_isUpdatingTarget = false;
			}
		}

		/// <summary>
		/// Copies ListBox selection changes into the bound list; it does nothing while
		/// SourceCollectionChanged is itself changing the selection, or when no list is bound.
		/// </summary>
		private void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_isUpdatingTarget)
				return;

			var selectedItems = SelectedItems;

			if (selectedItems == null)
				return;

			try
			{
				_isUpdatingSource = true;

				// Removed items are applied before added ones, so an item that is both unselected
				// and reselected in one event ends up in the list.
				// A list of strings holds the Tag of each selected list item rather than the item.
				bool holdsTags = selectedItems is IList<string>;

				foreach (var item in e.RemovedItems)
				{
					selectedItems.Remove(holdsTags ? (item as FrameworkElement)?.Tag as string : item);
				}

				foreach (var item in e.AddedItems)
				{
					selectedItems.Add(holdsTags ? (item as FrameworkElement)?.Tag as string : item);
				}
			}
			finally
			{
				_isUpdatingSource = false;
			}
		}
	}
}
