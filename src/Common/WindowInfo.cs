using System.Runtime.InteropServices;

namespace MementoMoriTool.Common
{
    /// <summary>
    /// ゲーム画面のウインドウ情報
    /// </summary>
    public class WindowInfo
    {
        /// <summary>
        /// クライアント領域のスクリーン座標
        /// </summary>
        public RECT Rect { get; set; }
    }

    /// <summary>
    /// Win32 の RECT 構造体
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
