/*
 * Small window that shows a fixed version text and closes on OK. It is marked obsolete, and
 * MainWindow shows the version through InfoDialog instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MementoMoriTool.Views
{
    /// <summary>
    /// VersionWindow.xaml の相互作用ロジック
    /// </summary>
    [Obsolete("ダイアログのウインドウ作成したので使用しない")]
    public partial class VersionWindow : Window
    {
        public VersionWindow()
        {
            InitializeComponent();
            VersionText.Content = "バージョン 1.0";
        }

        private void WindowClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
