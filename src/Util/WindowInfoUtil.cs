using MementoMoriTool.Common;
using MementoMoriTool.MMException;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace MementoMoriTool.Util
{
    public static class WindowInfoUtil
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

        /// <summary>
        /// MementoMoriのウインドウを探し、クライアント領域のスクリーン座標を取得する
        /// </summary>
        public static WindowInfo GetWindowInfo()
        {
            var process = Process.GetProcessesByName("MementoMori").FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero);
            if (process == null)
            {
                throw new MemeMoriException("MementoMoriが起動されていません。");
            }

            var hWnd = process.MainWindowHandle;
            GetClientRect(hWnd, out RECT client);
            var point = new POINT();
            ClientToScreen(hWnd, ref point);

            return new WindowInfo
            {
                Rect = new RECT
                {
                    left = point.x,
                    top = point.y,
                    right = point.x + client.right,
                    bottom = point.y + client.bottom,
                },
            };
        }
    }
}
