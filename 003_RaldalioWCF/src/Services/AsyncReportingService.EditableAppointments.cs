/*
 * Returns client appointments on the given service lines that overlap a time window, then marks
 * any still unprocessed as completed. The query filters and projects columns in the database, and
 * the rows are mapped to detached entities in memory. Unprocessed IDs go into a temporary table in
 * batches, and one joined update flips their status. The same change is then applied to the
 * returned objects, so callers see the stored state.
 */
using Raldalio.Data;
using Raldalio.Entity.Entity;
using Raldalio.Shared.Enums.Appointments;
using Raldalio.WCF.Contracts;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Threading.Tasks;

namespace Raldalio.WCF.Services
{
	public partial class AsyncReportingService : IAsyncReportingContract
	{
		public async Task<List<AppointmentEntity>> GetEditableAppointmentsByServiceLinesAndRangeAsync(List<int> serviceLineIds, DateTime start, DateTime end)
		{
			using (var dbContext = DbContextFactory.Create())
			{
				// Disable change tracking for read-only query
				dbContext.Configuration.AutoDetectChangesEnabled = false;

				// Bit test on the appointment type: a Type value of 65 has this bit set and is
				// kept, while 2 does not and is dropped.
				int claimableMask = 64;

				// Overlap uses strict comparisons, so an appointment ending exactly at start, or
				// starting exactly at end, is excluded.
				var result = await dbContext.Appointments
					.AsNoTracking()
					.Where(a => a.ServiceLineId != null && serviceLineIds.Contains(a.ServiceLineId.Value)
						&& a.Start < end && a.End > start
						&& a.Status != AppointmentStatus.Cancelled
						&& a.RecurrenceType != RecurrenceType.Master
						&& a.RecurrenceType != RecurrenceType.Instance
						&& a.ClientId != null
						&& (((int)a.AppointmentType.Type & claimableMask) != 0))
					.Select(a => new
					{
						a.Id,
						a.ServiceLineId,
						a.ClientId,
						a.Start,
						a.End,
						a.Status,
						a.RecurrenceType,
						a.ProcessingStatus,
						a.RecurrenceInfo,
						a.RecurrenceIndex,
						a.RecurrenceId,
						a.PatternId,
						AppointmentTypeId = a.AppointmentType.Id,
						AppointmentTypeType = a.AppointmentType.Type,
					})
					.ToListAsync();

				// Map to entities in memory
				var entities = result.Select(a => new AppointmentEntity
				{
					Id = a.Id,
					ServiceLineId = a.ServiceLineId,
					ClientId = a.ClientId,
					Start = a.Start,
					End = a.End,
					Status = a.Status,
					RecurrenceType = a.RecurrenceType,
					ProcessingStatus = a.ProcessingStatus,
					RecurrenceInfo = a.RecurrenceInfo,
					RecurrenceIndex = a.RecurrenceIndex,
					RecurrenceId = a.RecurrenceId,
					PatternId = a.PatternId,
					AppointmentType = new AppointmentTypeEntity { Id = a.AppointmentTypeId, Type = a.AppointmentTypeType }
				}).ToList();

				var unprocessed = entities.Where(a => a.ProcessingStatus == AppointmentProcessingStatus.Unprocessed).ToList();
				
				// With nothing unprocessed, no SQL is issued and the mapped list is returned as
				// is.
				if (unprocessed.Any())
				{
					var unprocessedIds = unprocessed.Select(a => a.Id).ToList();

					// Bulk update with batches through a temporary table
					await dbContext.Database.Connection.OpenAsync();
					// The connection is opened first so the temporary table, the inserts, the
					// update and the drop all run on one session, which the temporary table needs.
					await dbContext.Database.ExecuteSqlCommandAsync("CREATE TEMPORARY TABLE TempAppointmentIds (Id INT PRIMARY KEY)");
					
					for (int i = 0; i < unprocessedIds.Count; i += 1000)
					{
						// Slices of 1000: 2500 IDs give three inserts of 1000, 1000 and 500 rows.
						var sliceIds = unprocessedIds.Skip(i).Take(1000).ToList();
						// Builds a values list such as "(5),(9)" from integer IDs.
						var valueRows = string.Join(",", sliceIds.Select(id => $"({id})"));
						await dbContext.Database.ExecuteSqlCommandAsync(
							$"INSERT INTO TempAppointmentIds (Id) VALUES {valueRows}");
					}

					await dbContext.Database.ExecuteSqlCommandAsync(@"UPDATE Appointments a
						INNER JOIN TempAppointmentIds t ON a.Id = t.Id
						SET a.ProcessingStatus = @p0", (int)AppointmentProcessingStatus.Completed);

					await dbContext.Database.ExecuteSqlCommandAsync("DROP TEMPORARY TABLE IF EXISTS TempAppointmentIds");
					dbContext.Database.Connection.Close();

					// Reflect in memory
					foreach (var apt in entities.Where(a => a.ProcessingStatus == AppointmentProcessingStatus.Unprocessed))
					{
						// Mirrors the database update so returned entities match stored state.
						apt.ProcessingStatus = AppointmentProcessingStatus.Completed;
					}
				}

				dbContext.Configuration.AutoDetectChangesEnabled = true;
				return entities;
			}
		}
	}
}
