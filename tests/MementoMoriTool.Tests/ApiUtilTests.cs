using MementoMoriTool.MMException;
using MementoMoriTool.Util;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace MementoMoriTool.Tests
{
    /// <summary>
    /// ApiUtil をスタンドインのサーバー(stubs/ToolApi)に向けて呼ぶ
    /// </summary>
    public class ApiUtilTests
    {
        private const string Prefix = "http://127.0.0.1:5081/log-web/";

        private readonly string dataFolder = Directory.CreateTempSubdirectory().FullName;

        static ApiUtilTests()
        {
            Environment.SetEnvironmentVariable("MEMENTOMORI_API_URL", Prefix.TrimEnd('/'));
        }

        [Fact]
        public async Task NotificationIsReadFromServer()
        {
            File.WriteAllText(Path.Combine(this.dataFolder, "notification.json"), "{\"Date\":\"2026-12-01T10:00:00\",\"NoticeList\":[\"一件目\",\"二件目\"]}");
            var listener = ToolApi.Program.Start(Prefix, this.dataFolder);
            try
            {
                var notice = await ApiUtil.GetNotificationAsync();
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), notice.Date);
                Assert.Equal(new[] { "一件目", "二件目" }, notice.NoticeList);

                File.WriteAllText(Path.Combine(this.dataFolder, "notification.json"), "<html>");
                notice = await ApiUtil.GetNotificationAsync();
                Assert.Equal(default, notice.Date);
                Assert.Null(notice.NoticeList);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task StatisticAndContactAreRecorded()
        {
            var listener = ToolApi.Program.Start(Prefix, this.dataFolder);
            try
            {
                await ApiUtil.StatisticAsync("/startup", "MEMEMORI_START_UP", "mememori");
                await ApiUtil.ContactAsync("hello");

                var lines = File.ReadAllLines(Path.Combine(this.dataFolder, "requests.log"));
                Assert.StartsWith("/log-web/statistic/startup ", lines[0]);
                Assert.Contains("\"executeName\":\"MEMEMORI_START_UP\"", lines[0]);
                Assert.Contains("\"memo\":\"mememori, ver=1.0\"", lines[0]);
                Assert.StartsWith("/log-web/contact ", lines[1]);
                Assert.Contains("\"message\":\"hello\"", lines[1]);
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task OnlyContactThrowsWithoutServer()
        {
            await ApiUtil.StatisticAsync("/func", "MEMEMORI_POLISH", "mememori");
            await Assert.ThrowsAsync<MemeMoriException>(() => ApiUtil.ContactAsync("テスト"));
        }
    }
}
