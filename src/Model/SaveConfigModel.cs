using System;

namespace MementoMoriTool.Model
{
    /// <summary>
    /// settings.json に保存する設定値
    /// </summary>
    public class SaveConfigModel
    {
        /// <summary>
        /// 再戦回数
        /// </summary>
        public int RetryCount { get; set; }

        public bool Potential1 { get; set; }

        public bool Potential2 { get; set; }

        public bool Potential3 { get; set; }

        public bool Potential4 { get; set; }

        public bool Potential5 { get; set; }

        public string PotentialValue { get; set; }

        /// <summary>
        /// 最後に表示したお知らせの日時
        /// </summary>
        public DateTime NoticeTime { get; set; }
    }
}
