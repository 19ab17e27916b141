using System;

namespace MementoMoriTool.MMException
{
    /// <summary>
    /// ツールの処理で発生した例外
    /// </summary>
    public class MemeMoriException : Exception
    {
        public MemeMoriException(string message) : base(message)
        {
        }

        public MemeMoriException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
