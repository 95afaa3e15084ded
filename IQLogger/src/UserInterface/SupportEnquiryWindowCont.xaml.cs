using System.Windows;
using IQLogger.Properties;

namespace IQLogger.UserInterface
{
    /// <summary>
    /// Tells the user where the support zip is and the address to send it to.
    /// </summary>
    public partial class SupportEnquiryWindowCont : Window
    {
        public SupportEnquiryWindowCont(string message)
        {
            InitializeComponent();
            MessageText.Text = message;
            SupportAddressText.Text = Settings.Default.SupportEmail;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
