using MementoMoriTool.Model;
using MementoMoriTool.Util;
using System;
using System.IO;
using Xunit;

namespace MementoMoriTool.Tests
{
    public class SaveConfigUtilTests
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        [Fact]
        public void SavedConfigReadsBack()
        {
            var config = new SaveConfigModel { RetryCount = 300, Potential5 = true, PotentialValue = "12", NoticeTime = new DateTime(2026, 12, 1) };
            new SaveConfigUtil<SaveConfigModel>(this.path).Save(config);

            var read = new SaveConfigUtil<SaveConfigModel>(this.path).Read();

            Assert.Equal(300, read.RetryCount);
            Assert.True(read.Potential5);
            Assert.False(read.Potential1);
            Assert.Equal("12", read.PotentialValue);
            Assert.Equal(new DateTime(2026, 12, 1), read.NoticeTime);
        }

        [Fact]
        public void MissingOrBrokenFileReadsAsDefaults()
        {
            Assert.Equal(0, new SaveConfigUtil<SaveConfigModel>(this.path).Read().RetryCount);

            File.WriteAllText(this.path, "not json");
            var read = new SaveConfigUtil<SaveConfigModel>(this.path).Read();

            Assert.Equal(0, read.RetryCount);
            Assert.Null(read.PotentialValue);
        }
    }
}
