using System.Windows;

namespace IQLogger.Dialog
{
    /// <summary>
    /// Defines the <see cref="DialogService" />
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="button">The button<see cref="MessageBoxButton"/></param>
        /// <param name="icon">The icon<see cref="MessageBoxImage"/></param>
        public void Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            // The result of MessageBox.Show is discarded, so callers cannot learn which button was
            // pressed.
            MessageBox.Show(message, caption, button, icon);
        }
    }
}
