/*
 * Turns an incoming log entry into a database entity, saves it with a context created for this
 * call alone, and returns the saved row's Id. Any exception thrown while creating the context or
 * saving is caught, written to the console, and reported as int.MinValue instead of a fault.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using Raldalio.WCF.Contracts;
using System;
using System.Data.Entity;
using System.Diagnostics;
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Raldalio.WCF.Services
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerCall)]
    public class AsyncLoggingService : IAsyncLoggingContract
    {
        public async Task<int> LogMessageAsync(LogEntry logEntry)
        {
            // A null logEntry throws here, before the try block, so that exception is not turned
            // into int.MinValue.
            LogEntryEntity logEntryEntity = new LogEntryEntity
            {
                Timestamp = logEntry.Timestamp,
                Level = logEntry.Level,
                Message = logEntry.Message,
                Exception = logEntry.Exception,
                UserId = logEntry.UserId,
                SessionId = logEntry.SessionId,
                SourceContext = logEntry.SourceContext,
                StackTrace = logEntry.StackTrace,
                ContextUserId = logEntry.ContextUserId
            };

            try
            {
                using (var context = DbContextFactory.Create())
                {
                    context.LogEntries.Add(logEntryEntity);
                    await context.SaveChangesAsync();
                    Console.WriteLine("Log entry saved to the database.");
                    // The Id is read after SaveChangesAsync so any key the store generates has
                    // been written back to the entity.
                    return logEntryEntity.Id;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to save log entry to the database: " + ex.Message);
                // int.MinValue is the failure value, so callers must check for it to tell a failed
                // save from a real Id.
                return int.MinValue;
            }
        }
    }
}
