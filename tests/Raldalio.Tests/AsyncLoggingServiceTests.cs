using System;
using System.Threading.Tasks;
using Raldalio.Entity.Items;
using Raldalio.WCF.Services;
using Xunit;

namespace Raldalio.Tests
{
    public class AsyncLoggingServiceTests
    {
        public AsyncLoggingServiceTests()
        {
            TestDatabase.Create().Dispose();
        }

        [Fact]
        public async Task StoresTheEntryAndReturnsItsId()
        {
            var service = new AsyncLoggingService();
            var message = Guid.NewGuid().ToString();
            var id = await service.LogMessageAsync(new LogEntry { Timestamp = new DateTime(2031, 1, 2, 3, 4, 5), Level = "Error", Message = message, SessionId = 7, UserId = 8, ContextUserId = 9 });
            using (var db = TestDatabase.Create())
            {
                var row = db.LogEntries.Find(id);
                Assert.Equal(message, row.Message);
                Assert.Equal(9, row.ContextUserId);
            }

            // A row the database refuses (Level is required) gives int.MinValue; no entry at all is a fault.
            Assert.Equal(int.MinValue, await service.LogMessageAsync(new LogEntry { Message = "no level" }));
            await Assert.ThrowsAsync<NullReferenceException>(() => service.LogMessageAsync(null));
        }
    }
}
