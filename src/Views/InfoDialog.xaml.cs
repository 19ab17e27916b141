/*
 * Modal message box that records which button closed it. OK and はい set IsOK to true, いいえ sets it
 * to false, and the MessageBoxButton argument decides which of these buttons are visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace MementoMoriTool.Views
{
    /// <summary>
    /// InfoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class InfoDialog : Window
    {
        /// <summary>
        /// True:OK/false:Cancel
        /// </summary>
        public bool IsOK { get; set; }
        /// <summary>
        /// YesNo and OKCancel both show はい/いいえ. Every other value, including YesNoCancel, shows
        /// only the OK button.
        /// </summary>
        public InfoDialog(string msg, string title = "", MessageBoxButton button = MessageBoxButton.OK)
        {
            this.InitializeComponent();
            DialogMessage.Text = msg;
            Dialog.Title = title;

            if (button == MessageBoxButton.YesNo || button == MessageBoxButton.OKCancel)
            {
                this.BtnYes.Visibility = Visibility.Visible;
                this.BtnNo.Visibility = Visibility.Visible;
                this.BtnOK.Visibility = Visibility.Collapsed;
            }
            else 
            {
                this.BtnYes.Visibility = Visibility.Collapsed;
                this.BtnNo.Visibility = Visibility.Collapsed;
                this.BtnOK.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// OKボタン処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClose(object sender, RoutedEventArgs e)
        {
            // Shared by the OK and はい buttons, so both count as confirmation.
            this.IsOK = true;
            this.Close();
        }

        /// <summary>
        /// Cancelボタン処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel(object sender, RoutedEventArgs e)
        {
            // Closing the dialog from the title bar runs neither handler, so IsOK keeps false just
            // as with いいえ.
            this.IsOK = false;
            this.Close();
        }
    }
}
