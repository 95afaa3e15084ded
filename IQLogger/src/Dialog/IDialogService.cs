using System.Windows;

namespace IQLogger.Dialog
{
    /// <summary>
    /// Defines the <see cref="IDialogService" />
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// The Show
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="caption">The caption<see cref="string"/></param>
        /// <param name="button">The button<see cref="MessageBoxButton"/></param>
        /// <param name="icon">The icon<see cref="MessageBoxImage"/></param>
        void Show(string message, string caption, MessageBoxButton button, MessageBoxImage icon);
    }
}
