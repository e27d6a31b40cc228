/*
 * A modal progress window that runs an action on a background task and shows its progress.
 * ShowPDialog starts the task with the cancellation source's token, registers it with the global
 * data object, and then blocks in ShowDialog. Progress can be called from the worker because it
 * marshals to the UI dispatcher. Both the cancel button and closing the window raise
 * Cancel_button, passing the CancellationTokenSource as the sender.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Days.Tools;
using Days.LrdGlobalDataName;
using static JalveRio.Properties.Resources ;

namespace Days.JalveRio
{
    /// <summary>
    /// ProgressControl.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdProgress : Window
    {
        private Action act;
        CancellationTokenSource cs;

        public event RoutedEventHandler Cancel_button;

        public LrdProgress(CultureInfo info, Action action,CancellationTokenSource cs_tmp)
        {
            InitializeComponent();
            cs = cs_tmp;
            // This sets the culture of the shared resource class, which affects every later
            // resource lookup, not only this window.
            global::JalveRio.Properties.Resources.Culture = info;
            Closing += Progress_closeing;
            progressText.Text = RES_strProgress;
            act = action;
        }

        public void SetProgressText(String text)
        {
            progressText.Text = text;
        }

        public void Progress(int current, int total)
        {
            // Invoke blocks the calling worker until the bar is updated.
            Application.Current.Dispatcher.Invoke(() => {
                prgBar.Maximum = total;
                prgBar.Value = current;
            });

        }

        protected void Progress_closeing(object sender, CancelEventArgs e)
        {
            if (Cancel_button != null)
            {
                // Raised with null event args on close; handlers get cs as sender to cancel it.
                Cancel_button(cs, null);
            }

            // Detached so only the first Closing raises Cancel_button.
            Closing -= Progress_closeing;
        }

        public void ShowPDialog()
        {
            // With a null action, neither the task nor the dialog is started.
            if ( act !=null)
            {
                LrdGlobalData GD =  LrdGlobalData.GetInstance();
                // The token only keeps the task from starting if it is already cancelled.
                GD.TaskStart(Task.Run(act,cs.Token), "");
                ShowDialog();
            }
        }

        public void CnacelClick(object sender , RoutedEventArgs e )
        {
            if (Cancel_button != null)
            {
                Cancel_button(cs, e);
            }
        }
    }
}
