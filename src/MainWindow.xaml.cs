/*
 * Main window of the helper. It restores saved settings into the bound InputSettingModel and asks
 * the player to open the notice when the server's notice date is newer than the saved one. It runs
 * two click loops against the game window. Each loop first captures a WindowInfo, checks with
 * ImageUtil that the expected screen is showing, and resets KeyHookUtil.IsForceStop. It then
 * repeats image checks and MouseUtil clicks until a stop screen, the requested count or the
 * force-stop flag ends it. Progress is shown in an OverlayMessage placed over the game, and every
 * outcome is reported through the modal ShowDialog wrapper.
 */
using NLog;
using MementoMoriTool.Common;
using MementoMoriTool.Model;
using MementoMoriTool.Model.View;
using MementoMoriTool.MMException;
using MementoMoriTool.Util;
using MementoMoriTool.Views;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Text.Json;
using System.Windows;

namespace MementoMoriTool
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Bound as the DataContext; both loops read RetryCount and the Potential flags from it
        /// while they run, so these values come from the UI bindings rather than from config.
        /// </summary>
        private InputSettingModel model;

        /// <summary>
        /// Loaded once from settings.json in the constructor and used only in OnLoaded, to restore
        /// the model and to compare the notice date.
        /// </summary>
        private SaveConfigModel config;

        private readonly NLog.Logger logger = NLog.LogManager.GetLogger("fileLogger");

        public MainWindow()
        {
            this.InitializeComponent();
            KeyHookUtil.ExecGlobalKeyHook();
            this.model = new InputSettingModel();
            // Must be read here in the constructor, because OnLoaded copies these saved values
            // into the model as soon as the window appears.
            this.config = new SaveConfigUtil<SaveConfigModel>("settings.json").Read();
            this.DataContext = model;
        }

        /// <summary>
        /// 画面表示時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            //ComboBoxに設定する値を取得し、設定する
            var retryCounts = new int[] { 100, 300, 500, 1000 };
            // The combo box choices are filled before the saved RetryCount is restored below.
            this.model.RetryCounts = retryCounts;

            //前回保存された値を設定する
            this.model.RetryCount = this.config.RetryCount;
            // StartPolishAsync checks these five options in order from 1 to 5, so if a saved file
            // has more than one set, the lowest-numbered option decides what happens.
            this.model.Potential1 = this.config.Potential1;
            this.model.Potential2 = this.config.Potential2;
            this.model.Potential3 = this.config.Potential3;
            this.model.Potential4 = this.config.Potential4;
            this.model.Potential5 = this.config.Potential5;
            this.model.PotentialValue = this.config.PotentialValue;

            //使用実績カウントAPIを送信
            _ = ApiUtil.StatisticAsync("/startup","MEMEMORI_START_UP","mememori");

            //お知らせを取得 新しいお知らせがあり、お知らせぼたん押さなかった場合は告知する
            var noticeModel = await ApiUtil.GetNotificationAsync();
            // With the null-conditional, a null model makes the lifted comparison false, so no
            // prompt appears. Otherwise the prompt appears only when the server date is later than
            // the saved NoticeTime, which NotificationWindow updates after it shows a notice.
            if (noticeModel?.Date > this.config.NoticeTime) 
            {
                // OKCancel makes InfoDialog show はい/いいえ, and only はい opens the notice window.
                if (ShowDialog("新しいお知らせがあります。", "お知らせ", MessageBoxButton.OKCancel)) 
                {
                    OpenNotificationWindow();
                }
            }
        }

        /// <summary>
        /// 連続再戦ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void StartRetryAsync(object sender, RoutedEventArgs e)
        {
            // Returning here before WindowInfoUtil is called means nothing is read from the game
            // until the player confirms.
            if (!ShowDialog("連続再戦を開始しますか？", "確認", MessageBoxButton.OKCancel)) 
            {
                return;
            }

            // Declared outside the try so that the finally block can close the overlay on every
            // exit path, including the MemeMoriException catch.
            OverlayMessage overlayMsg = null;
            try
            {

                //バトル開始に必要なウインドウ情報を取得する
                WindowInfo info = WindowInfoUtil.GetWindowInfo();

                //バトル開始画面ではない場合は何もしない
                if (!ImageUtil.IsMatchBattleStart(info)) 
                {
                    // The overlay has not been created yet on this path, so only the dialog is
                    // shown.
                    ShowDialog("バトル開始画面(パーティ編成画面)ではありません。");
                    return;
                }

                //使用実績カウントAPIを送信
                _ = ApiUtil.StatisticAsync("/func","MEMEMORI_REMATCH", $"mememori, {model.RetryCount}回");

                //強制停止フラグを初期化する
                KeyHookUtil.IsForceStop = false;

                //バトル開始をクリック（中央の位置）
                await MouseUtil.MouseClickAsync(info.Rect,1103,702,100);

                // Passed as the last MouseClickAsync argument for every click inside the loop,
                // while the first battle-start click above passes 100.
                var baseWaitTime = 1000;
                // Starts at 1 because the click just above already began the first battle. It goes
                // up each time the battle-start screen is seen again.
                var retryCount = 1;

                overlayMsg = ShowOverlayMessageWindow(info);
                overlayMsg.PrintMsg = $"{retryCount} / {this.model.RetryCount}";

                // Times the span from one battle-start click to the next; it is stopped and
                // restarted at each new battle.
                var sw = System.Diagnostics.Stopwatch.StartNew();//処理時間計測用

                // Running total of the rounded per-battle seconds, used to average the time per
                // battle.
                var sumTime = 0.0;

                //画像が見つからなくなるまで処理し続ける
                while (true)
                {
                    //強制停止フラグがtrueの場合は処理を止める
                    if (KeyHookUtil.IsForceStop) 
                    {
                        // The flag is checked at the top of every pass, so a stop request ends the
                        // run within one image check and click.
                        overlayMsg?.Close();
                        ShowDialog($"再戦終了 {retryCount}回");
                        return;
                    }

                    //バトル開始画面の場合はバトル開始（通信が発生する場合は、処理に時間がかかるので1秒待つ）
                    if (ImageUtil.IsMatchBattleStart(info))
                    {
                        // Seeing the battle-start screen again means the previous battle is over,
                        // so this click starts the next battle and the count goes up.
                        await MouseUtil.MouseClickAsync(info.Rect, 1103, 702, baseWaitTime);
                        retryCount++;

                        //処理時間
                        sw.Stop();
                        // Elapsed time in seconds, rounded to one decimal; for example, 12345 ms
                        // gives 12.3.
                        var sec = Math.Round(sw.Elapsed.TotalMilliseconds / 1000, 1, MidpointRounding.AwayFromZero);
                        sumTime += sec;

                        sw.Restart();

                        //終了予定時間を算出
                        var averageTime = Math.Round(sumTime / (retryCount - 1) ,1, MidpointRounding.AwayFromZero);
                        // sumTime holds retryCount - 1 timed battles, and the average is multiplied
                        // by the battles still to go. For example, sumTime 60.0 with retryCount 5
                        // gives an average of 15.0, and with RetryCount 100 that is 15.0 × 95 = 1425
                        // seconds from now.
                        var endTimeSec = averageTime * (this.model.RetryCount - retryCount);
                        var endTime = DateTime.Now.AddSeconds(endTimeSec);

                        overlayMsg.PrintMsg = $"{retryCount} / {this.model.RetryCount}";
                        overlayMsg.TimeMsg = $"平均 {averageTime}秒 (終了予定時刻 {endTime.ToString("HH:mm:ss")})";

                        // A short pause before the next image check.
                        await SleepUtil.SleepAsync(50);

                        // The run ends once retryCount reaches RetryCount. With 100, it stops
                        // right after the click that made the count 100, without waiting for that
                        // battle to finish.
                        if (retryCount < this.model.RetryCount)
                        {
                            continue;
                        }
                        else 
                        {
                            overlayMsg?.Close();
                            ShowDialog($"再戦終了 {retryCount}回");
                            return;
                        }
                    }
                    //戦闘画面の場合は、（通常攻撃）少し待ちたい
                    else if (ImageUtil.IsButtle(info))
                    {
                        // While in battle, the same spot is clicked with the longer wait, so the
                        // loop checks the screen less often.
                        await MouseUtil.MouseClickAsync(info.Rect, 1103, 702, baseWaitTime);
                    }
                    //再戦開始画面(更新画面)の場合は、バトル開始ボタンをクリック
                    else if (ImageUtil.IsMatchReBattleStart(info))
                    {
                        // The rematch screen shares the battle-start button position, so the same
                        // point is clicked.
                        await MouseUtil.MouseClickAsync(info.Rect, 1103, 702, baseWaitTime);
                    }
                    else  if(ImageUtil.IsMatchNext(info)) 
                    {
                        // The next screen and the limit screen both end the run with the victory
                        // message and the current count.
                        overlayMsg?.Close();
                        ShowDialog($"バトル勝利 {retryCount}回");
                        return;
                    }
                    //ピンチ画面が出てきたら、完了
                    else if (ImageUtil.IsLimit(info))
                    {
                        overlayMsg?.Close();
                        ShowDialog($"バトル勝利 {retryCount}回");
                        return;
                    }
                    //なんかエラーが発生したら、エラーメッセージ表示行って終了する
                    else if (ImageUtil.IsErrorDialog(info))
                    {
                        // The game's error dialog ends the run and reports how many battles were
                        // started.
                        overlayMsg?.Close();
                        ShowDialog($"メメントモリでエラーが発生しました。\n再戦終了 {retryCount}回");
                        return;
                    }
                    else
                    {
                        // No known screen matched, so the loop waits briefly and checks again.
                        await SleepUtil.SleepAsync(10);
                    }
                }
            }
            catch (MemeMoriException me)
            {
                // Any MemeMoriException thrown inside the try ends the run. It is logged and its
                // message is shown, and the finally block closes the overlay.
                this.logger.Error("MementoMoriが起動されていません。", me);
                ShowDialog(me.Message);
                return;
            }
            finally 
            {
                // Also runs after every return above and when an exception is not caught here, so
                // the overlay never stays open after the method exits.
                overlayMsg?.Close();
            }
        }

        /// <summary>
        /// 研磨開始ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void StartPolishAsync(object sender, RoutedEventArgs e)
        {
            // The player must confirm before any game screen is checked.
            if (!ShowDialog("研磨を開始しますか？", "確認", MessageBoxButton.OKCancel)) 
            {
                return;
            }

            // Kept outside the try for the same reason as in StartRetryAsync: finally closes it on
            // every path.
            OverlayMessage overlayMsg = null;
            try
            {

                //研磨に必要なウインドウ情報を取得する
                WindowInfo info = WindowInfoUtil.GetWindowInfo();

                //研磨画面ではない場合は何もしない
                if (!ImageUtil.IsMatchPolishDialog(info))
                {
                    ShowDialog("研磨画面ではありません。");
                    return;
                }

                //使用実績カウントAPIを送信
                _ = ApiUtil.StatisticAsync("/func","MEMEMORI_POLISH", "mememori");

                //強制停止フラグを初期化する
                KeyHookUtil.IsForceStop = false;

                // Counts polish clicks for the completion message.
                var count = 0;

                // Only option 5 runs the loop; options 1 to 4 end with a not-available message.
                // When no option is set, no branch runs and the method ends without a dialog.
                if (this.model.Potential1)
                {
                    ShowDialog("使用できません。");
                    return;
                }
                else if (this.model.Potential2)
                {
                    ShowDialog("使用できません。");
                    return;
                }
                else if (this.model.Potential3)
                {
                    ShowDialog("使用できません。");
                    return;
                }
                else if (this.model.Potential4)
                {
                    ShowDialog("使用できません。");
                    return;
                }
                else if (this.model.Potential5)
                {
                    overlayMsg = this.ShowOverlayMessageWindow(info);

                    //ランダムからランダムなしに変更した場合は
                    //研磨画面の時しか表示されない「警告ダイアログ」が出るので、
                    //それ相対したら終了する
                    do
                    {
                        // Clicks a fixed point of the game window, then checks the force-stop flag
                        // before a short gap. The loop condition tests for the warning dialog
                        // after each click.
                        await MouseUtil.MouseClickAsync(info.Rect, 745, 674, 490);
                        count++;

                        if (KeyHookUtil.IsForceStop)
                        {
                            // Break skips the warning check, so a forced stop still reaches the
                            // completion dialog with the current count.
                            break;
                        }

                        await SleepUtil.SleepAsync(10);//短めの隙間を作る
                    }
                    while (!ImageUtil.IsMatchPolishWarnDialog(info));

                    overlayMsg?.Close();
                    // The count is shown as approximate in the message.
                    ShowDialog($"研磨実行が完了しました。 試行回数 約{count}回");
                    return;
                }
            }
            catch (MemeMoriException me)
            {
                this.logger.Error("MementoMoriが起動されていません。", me);
                ShowDialog(me.Message);
                return;
            }
            finally 
            {
                overlayMsg?.Close();
            }
        }

        /// <summary>
        /// ウインドウを閉じた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            KeyHookUtil.UnHook();

            //入力値を保存する（お知らせ日時を消さないように読み直す）
            var saveConfigUtil = new SaveConfigUtil<SaveConfigModel>("settings.json");
            var config = saveConfigUtil.Read();
            config.RetryCount = this.model.RetryCount;
            config.Potential1 = this.model.Potential1;
            config.Potential2 = this.model.Potential2;
            config.Potential3 = this.model.Potential3;
            config.Potential4 = this.model.Potential4;
            config.Potential5 = this.model.Potential5;
            config.PotentialValue = this.model.PotentialValue;
            saveConfigUtil.Save(config);
        }

        /// <summary>
        /// お知らせ表示イチイチ表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowNotification(object sender, RoutedEventArgs e)
        {
            OpenNotificationWindow();
        }

        /// <summary>
        /// バージョン表示イチイチ表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowVersion(object sender, RoutedEventArgs e)
        {
            //ダイヤログウインドウ
            ShowDialog("バージョン 1.0", "バージョン情報");
        }

        /// <summary>
        /// Opens the window modally with the main window as owner, so the main window stays blocked
        /// until the notice window closes.
        /// </summary>
        private static void OpenNotificationWindow()
        {
            //ダイヤルオグ表示
            var window = new NotificationWindow();
            window.Owner = Application.Current.MainWindow;
            // ウィンドウの表示位置を親ウィンドウの中央を基準に決める
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.ShowDialog();
        }

        /// <summary>
        /// カスタム設定を有効/無効に変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangePotential(object sender, RoutedEventArgs e)
        {
            // Option 5 disables the custom value input; any other state enables it.
            if (this.model.Potential5)
            {
                this.PotentialValue.IsEnabled = false;
            }
            else 
            {
                this.PotentialValue.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true only when OK or はい closed the dialog. Closing it from the title bar leaves
        /// IsOK at its default of false, so callers treat that as a cancel.
        /// </summary>
        private static bool ShowDialog(string msg, string title = "",MessageBoxButton button = MessageBoxButton.OK) 
        {
            //MessageBoxだとOwnerが取れないので、親ウィンドウも行動不能にできないので、ダイヤログ窓用意
            InfoDialog dialog = new InfoDialog(msg, title, button);
            dialog.Owner = Application.Current.MainWindow;
            // ウィンドウの表示位置を親ウィンドウの中央を基準に決める
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dialog.ShowDialog();

            return dialog.IsOK;
        }
        /// <summary>
        /// Shows an owned overlay and positions it over the game window. The caller keeps the
        /// returned window and must close it.
        /// </summary>
        private OverlayMessage ShowOverlayMessageWindow(WindowInfo info) 
        {
            var om = new OverlayMessage();
            om.Owner = Application.Current.MainWindow;
            // 表示位置を指定する。
            om.Show();

            this.MoveWindow(info, om);

            return om;
        }
        /// <summary>
        /// Centres the overlay across the game rect and puts its top a quarter of the game height
        /// below the game's top edge. For example, left 100, right 1380, top 50 and bottom 770 give
        /// Left = 100 + 640 − 200 = 540 and Top = 50 + 360 − 180 = 230.
        /// </summary>
        private void MoveWindow(WindowInfo info, OverlayMessage om)
        {
            var rect = info.Rect;
            var gameWidth = rect.right - rect.left;
            var gameHeight = rect.bottom - rect.top;

            //operlayWindowが画面の中央で表示されないので補正
            om.Left = (rect.left + gameWidth / 2) - (om.Width / 2);
            om.Top = rect.top + (gameHeight / 2) - (gameHeight / 2 / 2);
        }
    }
}
