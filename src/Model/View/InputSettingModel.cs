using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MementoMoriTool.Model.View
{
    /// <summary>
    /// メイン画面の入力値
    /// </summary>
    public class InputSettingModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int[] retryCounts;
        private int retryCount;
        private bool potential1;
        private bool potential2;
        private bool potential3;
        private bool potential4;
        private bool potential5;
        private string potentialValue;

        /// <summary>
        /// 再戦回数の選択肢
        /// </summary>
        public int[] RetryCounts { get => this.retryCounts; set => this.SetValue(ref this.retryCounts, value); }

        public int RetryCount { get => this.retryCount; set => this.SetValue(ref this.retryCount, value); }

        public bool Potential1 { get => this.potential1; set => this.SetValue(ref this.potential1, value); }

        public bool Potential2 { get => this.potential2; set => this.SetValue(ref this.potential2, value); }

        public bool Potential3 { get => this.potential3; set => this.SetValue(ref this.potential3, value); }

        public bool Potential4 { get => this.potential4; set => this.SetValue(ref this.potential4, value); }

        public bool Potential5 { get => this.potential5; set => this.SetValue(ref this.potential5, value); }

        public string PotentialValue { get => this.potentialValue; set => this.SetValue(ref this.potentialValue, value); }

        /// <summary>
        /// 値を設定し、画面に変更を通知する
        /// </summary>
        private void SetValue<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
