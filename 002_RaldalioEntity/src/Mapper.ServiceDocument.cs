/*
 * Converts service documents and limits between the Items and Entity model types. Every mapper
 * returns null for a null input. MapServiceDocument copies scalar fields and hands each claim and
 * attached document to MapClaim and MapServiceDocumentDocument. MapLimit from LimitEntity shares a
 * visited-object set with MapServiceType so nested mapping can stop on objects it has already
 * seen. MapLimit from Limit copies scalars only.
 */
using Raldalio.Entity.Entity;
using Raldalio.Entity.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Raldalio.Entity
{
	public static partial class Mapper
	{
		/// <summary>
		/// Claims and Documents go through Select, so a non-null document whose Claims or Documents
		/// is null throws ArgumentNullException instead of returning an entity.
		/// </summary>
		public static ServiceDocumentEntity MapServiceDocument(this ServiceDocument serviceDocument)
		{
			if (serviceDocument != null)
			{
				return new ServiceDocumentEntity
				{
					AnnualAllocation = serviceDocument.AnnualAllocation
					,
					CoordinationHours = serviceDocument.CoordinationHours
					,
					DocumentType = serviceDocument.DocumentType
					,
					EndDate = serviceDocument.EndDate
					,
					Id = serviceDocument.Id
					,
					Notes = serviceDocument.Notes
					,
					PlanSubmittedDate = serviceDocument.PlanSubmittedDate
					,
					ReceiveDate = serviceDocument.ReceiveDate
					,
					ServiceLineId = serviceDocument.ServiceLineId
					,
					StartDate = serviceDocument.StartDate
					,
					WeeklyHours = serviceDocument.WeeklyHours
					,
					Claims = serviceDocument.Claims
						.Select(p => MapClaim(p)).ToList()
					,
					Documents = serviceDocument.Documents
						.Select(p => MapServiceDocumentDocument(p)).ToList(),
					EffectiveDate = serviceDocument.EffectiveDate,
					ProcessedDate = serviceDocument.ProcessedDate,
					ExitLetterSent = serviceDocument.ExitLetterSent,
					OutcomesAchieved = serviceDocument.OutcomesAchieved,
					Reasons = serviceDocument.Reasons,
				};
			}
			return null;
		}

		/// <summary>
		/// When ignore is false, a supplied set that already holds this limit makes the method
		/// return null, which cuts off a repeat visit. When ignore is true, the set is neither
		/// created nor checked and is passed on as it is.
		/// </summary>
		public static Limit MapLimit(this LimitEntity limit, HashSet<Object> hashSet = null, bool ignore = false)
		{
			if (!ignore)
			{
				if (hashSet == null)
				{
					hashSet = new HashSet<object>();
				}
				else if (!hashSet.Contains(limit))
					hashSet.Add(limit);
				else
					return null;
			}
			if (limit != null)
			{
				// ServiceType is mapped with the same set and ignore false, so visited tracking
				// carries on through the nested graph.
				return new Limit
				{
					AdminRate = limit.AdminRate
					,
					Id = limit.Id
					,
					MaxRate = limit.MaxRate
					,
					MinRate = limit.MinRate
					,
					ServiceTypeId = limit.ServiceTypeId
					,
					Type = limit.Type,
					Ignore = limit.Ignore,
					MaxAmount = limit.MaxAmount,
					ServiceType = MapServiceType(limit.ServiceType, hashSet, false)
				};
			}
			return null;
		}

		/// <summary>
		/// Runs in the opposite direction and leaves ServiceType unset, so it needs no visited set.
		/// </summary>
		public static LimitEntity MapLimit(this Limit limit)
		{
			if (limit != null)
			{
				return new LimitEntity
				{
					AdminRate = limit.AdminRate
					,
					Id = limit.Id
					,
					MaxRate = limit.MaxRate
					,
					MinRate = limit.MinRate
					,
					ServiceTypeId = limit.ServiceTypeId
					,
					Type = limit.Type,
					Ignore = limit.Ignore,
					MaxAmount = limit.MaxAmount
				};
			}
			return null;
		}
	}
}
