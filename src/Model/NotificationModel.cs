using System;

namespace MementoMoriTool.Model
{
    /// <summary>
    /// サーバーから取得するお知らせ
    /// </summary>
    public class NotificationModel
    {
        /// <summary>
        /// お知らせ更新日時
        /// </summary>
        public DateTime Date { get; set; }

        public string[] NoticeList { get; set; }
    }
}
