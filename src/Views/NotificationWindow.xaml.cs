/*
 * Notice window. When loaded, it fetches the server notice, shows the first entry and writes the
 * notice date to settings.json, so MainWindow stops prompting for that notice. A Web button opens
 * a fixed page through the shell.
 */
using MementoMoriTool.Model;
using MementoMoriTool.Util;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MementoMoriTool.Views
{
    /// <summary>
    /// NotificationWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NotificationWindow : Window
    {
        public NotificationWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 画面表示時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            var noticeModel = await ApiUtil.GetNotificationAsync();
            // An empty or missing list is treated as a failed fetch, because GetNotificationAsync
            // returns an empty model when an error occurs.
            if (noticeModel.NoticeList != null && noticeModel.NoticeList.Length > 0) 
            {
                var notice = noticeModel.NoticeList[0];
                this.notificationText.Text = notice;

                //お知らせ更新時間も保存する
                SaveConfigModel config = new SaveConfigUtil<SaveConfigModel>("settings.json").Read();
                // The file is read fresh and written back, so every other saved setting stays as
                // read and only NoticeTime changes.
                config.NoticeTime = noticeModel.Date;
                new SaveConfigUtil<SaveConfigModel>("settings.json").Save(config);
            }
            else
            {
                this.notificationText.Text = "お知らせの取得に失敗しました。";
            }
        }

        private void OpenWeb(object sender, RoutedEventArgs e)
        {
            Process.Start("cmd", "/C start https://tool-site.example/archives/1197?ver=1.0");
        }
    }
}
