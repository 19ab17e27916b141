/*
 * Borderless progress window with two labels. Both start hidden and become visible the first time
 * their write-only property is set.
 */
using System.Reflection.Emit;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MementoMoriTool.Views
{
    /// <summary>
    /// OverlayMessage.xaml の相互作用ロジック
    /// </summary>
    public partial class OverlayMessage : Window
    {

        /// <summary>
        /// Write-only; MainWindow sets it to the current and total count, such as "5 / 100".
        /// </summary>
        public string PrintMsg
        {
            set 
            {
                this.PrintMessage.Content = value;
                this.PrintMessage.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Set after each new battle with the average time and the estimated end time.
        /// </summary>
        public string TimeMsg
        {
            set
            {
                this.TimeMessage.Content = value;
                this.TimeMessage.Visibility = Visibility.Visible;
            }
        }


        public OverlayMessage()
        {
            InitializeComponent();

            this.PrintMessage.Visibility = Visibility.Hidden;
            this.TimeMessage.Visibility = Visibility.Hidden;
        }
    }
}
