using System;
using System.IO;
using System.Text.Json;

namespace MementoMoriTool.Util
{
    /// <summary>
    /// 設定値をプログラムと同じフォルダのJSONファイルに読み書きする
    /// </summary>
    public class SaveConfigUtil<T> where T : new()
    {
        private readonly string path;

        public SaveConfigUtil(string fileName)
        {
            // 絶対パスの場合はそのまま使われる
            this.path = Path.Combine(AppContext.BaseDirectory, fileName);
        }

        /// <summary>
        /// ファイルがない、またはJSONでない場合は初期値を返す
        /// </summary>
        public T Read()
        {
            try
            {
                return JsonSerializer.Deserialize<T>(File.ReadAllText(this.path)) ?? new T();
            }
            catch (Exception e) when (e is IOException || e is JsonException)
            {
                return new T();
            }
        }

        public void Save(T value)
        {
            File.WriteAllText(this.path, JsonSerializer.Serialize(value));
        }
    }
}
