/*
 * Moves keyboard focus through the dispatcher, so that it happens after pending dispatcher work.
 * Focus records the target in a shared field under a lock and queues a single callback. Calls that
 * arrive before that callback runs just replace the target, so only the last requested element is
 * focused. FocusAndSelectAllText queues its own callback and does not use the shared target.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Cyteno.CalriRex.Helpers
{
    public static class FocusHelper
    {
        private static readonly object s_lock = new object();
        private static UIElement? s_elementToFocus;

        public static void Focus(UIElement element)
        {
            void focus()
            {
                lock (s_lock)
                {
                    if (s_elementToFocus == null)
                    {
                        return;
                    }

                    // The target is cleared before focusing, so a Focus call made by a focus
                    // handler queues a new callback and is not lost.
                    var elementToFocus = s_elementToFocus;
                    s_elementToFocus = null;

                    if (elementToFocus is Button button)
                    {
                        KeyboardHelper.Focus(button);
                    }
                    else if (elementToFocus is ListBox listBox)
                    {
                        // Focusing the selected item's container puts keyboard navigation at the
                        // selection. When that container is not generated, ContainerFromIndex
                        // returns null and the list box itself gets focus.
                        if (listBox.SelectedIndex != -1)
                        {
                            _ = listBox.ItemContainerGenerator.ContainerFromIndex(listBox.SelectedIndex) is ListBoxItem item
                                ? item.Focus()
                                : listBox.Focus();
                        }
                        else
                        {
                            listBox.Focus();
                        }
                    }
                    else
                    {
                        elementToFocus.Focus();
                    }
                }
            }

            lock (s_lock)
            {
                // Example: Focus(a) then Focus(b), both before the dispatcher reaches the
                // callback, queue one callback, and that callback focuses b.
                var queueCallback = s_elementToFocus == null;
                s_elementToFocus = element;
                if (queueCallback)
                {
                    var dispatcher = element.Dispatcher;
                    if (dispatcher == null)
                    {
                        return;
                    }

                    // ContextIdle runs the callback only after higher-priority dispatcher work,
                    // such as input and rendering, has been processed.
                    dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new ThreadStart(focus));
                }
            }
        }

        public static void FocusAndSelectAllText(TextBox textBox)
        {
            textBox.Dispatcher?.BeginInvoke(DispatcherPriority.Input, new ThreadStart(() =>
            {
                _ = textBox.Focus();
                textBox.SelectionStart = 0;
                // Selects the whole text; for "abc" the selection starts at 0 with length 3.
                textBox.SelectionLength = textBox.Text.Length;
            }));
        }
    }
}
