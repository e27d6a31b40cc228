/*
 * Watches an ItemsControl for added items and then gives focus to its last item. The work runs
 * through the dispatcher at Background priority. It sets IsFocused on the last item when that item
 * is a TextContainer. The handler is attached in OnAttached and removed in OnDetaching.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using System.Collections.Specialized;
using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
    internal class TextBoxFocus : Behavior<ItemsControl>
    {
        protected override void OnAttached()
        {
            // If there is no generator, nothing is subscribed and the behavior stays inert.
            if ( this.AssociatedObject?.ItemContainerGenerator != null )
                this.AssociatedObject.ItemContainerGenerator.ItemsChanged += this.DataContextChanged;
        }

        protected override void OnDetaching()
        {
            if ( this.AssociatedObject?.ItemContainerGenerator != null )
                this.AssociatedObject.ItemContainerGenerator.ItemsChanged -= this.DataContextChanged;
        }

        private void DataContextChanged( object sender, ItemsChangedEventArgs e )
        {
            // Removals, moves and resets are ignored.
            if ( e.Action == NotifyCollectionChangedAction.Add )
            {
                // Background priority runs after higher-priority pending work such as layout and
                // rendering. If Application.Current is null, nothing is queued.
                Application.Current?.Dispatcher.BeginInvoke( DispatcherPriority.Background, new System.Action( () =>
                {
                    // Any exception inside the deferred work is swallowed.
                    try{ 
                        // 最後に追加された要素を取得
                        int nCount = this.AssociatedObject.Items.Count;
                        // With 3 items the index is 2. An empty list clamps the index to 0, which
                        // throws, and the catch absorbs it.
                        TextContainer? box = this.AssociatedObject.Items[nCount-1 < 0 ? 0 : nCount-1] as TextContainer;
                        // 最後に追加された要素が取得できた場合は
                        // フォーカスの設定を行います。
                        if ( box != null )
                        {
                            // テキストボックスにフォーカス
                            box.IsFocused = true;
                        }
                    } catch { }
                } ) );
            }
        }
    }
}
