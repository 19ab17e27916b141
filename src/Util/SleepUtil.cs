using System.Threading.Tasks;

namespace MementoMoriTool.Util
{
    public static class SleepUtil
    {
        /// <summary>
        /// 画面を止めずに指定ミリ秒待つ
        /// </summary>
        public static Task SleepAsync(int milliseconds)
        {
            return Task.Delay(milliseconds);
        }
    }
}
