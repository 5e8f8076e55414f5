/*
 * Loads every service line that belongs to one invoice and returns them as entity objects, with
 * the most recently updated line first. Each line comes with its service, the service's admin
 * rules, its script type, and its documents with their claims. The work runs in two stages: one
 * asynchronous LINQ to Entities projection into anonymous types, then an in-memory pass that
 * copies each record into new ServiceLine, Service, ServiceAdmin, ACRScriptType, DocumentServ and
 * Claim objects. A database context is created and disposed within each call, so calls share no
 * state.
 */
using Raldalio.Data;
using Raldalio.Entity.Items;
using Raldalio.Entity.Parameters;
using Raldalio.Shared.Enums.Administration;
using Raldalio.Shared.Enums.Service;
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
    public partial class AsyncServiceManager : IAsyncServiceContract
    {
        /// <summary>
        /// The id is matched against ServiceLine.InvoiceId, so it is an invoice id, not a service
        /// line id. An invoice with no lines yields an empty list, never null. On each returned
        /// object only the properties assigned in the in-memory pass below are filled, so any other
        /// property a caller relies on must be added to both the projection and that pass.
        /// </summary>
        public async Task<List<ServiceLine>> GetServices(int id)
        {
            // The context lives only for this call. ToListAsync runs the query to completion
            // before the using block ends, and the assembly pass reads only those in-memory
            // results, so nothing returned needs the disposed context.
            using (RaldalioDevDB db = new RaldalioDevDB())
            {
                // Projecting into anonymous types lets Entity Framework build one query that reads
                // only the listed columns and nested collections, rather than loading whole
                // entities and following navigation properties one by one. The cast to int? on the
                // script type Id lets a service with no script type come back with a null Id
                // instead of a failed conversion to int. Any property added here has to be copied
                // in the assembly pass below as well, or it is silently dropped. The
                // OrderByDescending on DateUpd orders the service lines only; documents and claims
                // arrive in whatever order the database returns them.
                var serviceLinesData = await db.ServiceLine
                    .Where(sl => sl.InvoiceId == id)
                    .Select(sl => new
                    {
                        sl.Id,
                        sl.UserId,
                        sl.StartDate,
                        sl.EndDate,
                        sl.Status,
                        sl.Qty,
                        sl.QtyBalance,
                        sl.DateAdd,
                        sl.DateUpd,
                        sl.DeletedAt,
                        sl.InvoiceId,
                        Service = new
                        {
                            sl.Service.Id,
                            sl.Service.Name,
                            sl.Service.NoAdmin,
                            sl.Service.FF,
                            sl.Service.AdminFreq,
                            Admins = sl.Service.Admins.Select(a => new
                            {
                                a.AdminId,
                                a.ServiceId,
                                a.Type,
                                a.Limit1,
                                a.Limit2,
                                a.MonthAmount,
                                a.Amount,
                                a.IsChecked
                            }).ToList()
                        },
                        ScriptType = new
                        {
                            Id = (int?)sl.Service.ACRScriptType.Id,
                            sl.Service.ACRScriptType.Code,
                            sl.Service.ACRScriptType.Label
                        },
                        Documents = sl.DocumentServ.Select(ds => new
                        {
                            ds.Id,
                            ds.DocumentDate,
                            ds.AuthorizedFrom,
                            ds.Quantity,
                            ds.Emission,
                            ds.DocumentType,
                            ds.Balance,
                            ds.Amount,
                            ds.DateAdd,
                            ds.DateUpd,
                            ds.DeletedAt,
                            Claims = ds.Claims.Select(c => new
                            {
                                c.Id,
                                c.Qty,
                                c.Amount,
                                c.PP,
                                c.Status,
                                c.Processed,
                                c.Funding,
                                c.LastModifed,
                                c.DateAdd,
                                c.DateUpd,
                                c.Service,
                                c.Code,
                                c.SC,
                                c.SP,
                                c.SF,
                                c.Emission,
                                c.DeletedAt,
                                c.InvoiceStatus,
                                c.Message
                            })
                        })
                    })
                    .AsNoTracking()
                    .OrderByDescending(sl => sl.DateUpd)
                    .ToListAsync();

                // Assemble complete service lines in memory
                var result = serviceLinesData.Select(sl => new ServiceLine
                {
                    Id = sl.Id,
                    UserId = sl.UserId,
                    StartDate = sl.StartDate,
                    EndDate = sl.EndDate,
                    Status = sl.Status,
                    Qty = sl.Qty,
                    QtyBalance = sl.QtyBalance,
                    DateAdd = sl.DateAdd,
                    DateUpd = sl.DateUpd,
                    DeletedAt = sl.DeletedAt,
                    InvoiceId = sl.InvoiceId,
                    Service = new Service
                    {
                        Id = sl.Service.Id,
                        Name = sl.Service.Name,
                        NoAdmin = sl.Service.NoAdmin,
                        FF = sl.Service.FF,
                        AdminFreq = sl.Service.AdminFreq,
                        Admins = sl.Service.Admins.Select(a => new ServiceAdmin
                        {
                            AdminId = a.AdminId,
                            ServiceId = a.ServiceId,
                            Type = a.Type,
                            Limit1 = a.Limit1,
                            Limit2 = a.Limit2,
                            MonthAmount = a.MonthAmount,
                            Amount = a.Amount,
                            IsChecked = a.IsChecked
                        }).ToList(),
                        ACRScriptType = sl.ScriptType.Code != null ? new ACRScriptType
                        {
                            Id = sl.ScriptType.Id.Value,
                            Code = sl.ScriptType.Code,
                            Label = sl.ScriptType.Label
                        } : null
                    },
                    DocumentServ = sl.Documents
                        .Select(ds => new DocumentServ
                        {
                            Id = ds.Id,
                            ServiceLineId = sl.Id,
                            DocumentDate = ds.DocumentDate,
                            AuthorizedFrom = ds.AuthorizedFrom,
                            Quantity = ds.Quantity,
                            Emission = ds.Emission,
                            DocumentType = ds.DocumentType,
                            Balance = ds.Balance,
                            Amount = ds.Amount,
                            DateAdd = ds.DateAdd,
                            DateUpd = ds.DateUpd,
                            DeletedAt = ds.DeletedAt,
                            Claims = ds.Claims
                                .Select(c => new Claim
                                {
                                    Id = c.Id,
                                    DocumentServId = ds.Id,
                                    Qty = c.Qty,
                                    Amount = c.Amount,
                                    PP = c.PP,
                                    Status = c.Status,
                                    Processed = c.Processed,
                                    Funding = c.Funding,
                                    LastModifed = c.LastModifed,
                                    DateAdd = c.DateAdd,
                                    DateUpd = c.DateUpd,
                                    Service = c.Service,
                                    Code = c.Code,
                                    SC = c.SC,
                                    SP = c.SP,
                                    SF = c.SF,
                                    Emission = c.Emission,
                                    DeletedAt = c.DeletedAt,
                                    InvoiceStatus = c.InvoiceStatus,
                                    Message = c.Message
                                }).ToList()
                        }).ToList()
                }).ToList();

                // Every nested collection was turned into a List during assembly, so the caller
                // gets fully populated objects rather than deferred queries. ACRScriptType is
                // built only when the projected Code is non-null; for example, a service with no
                // script type has a null Code and gets a null ACRScriptType. ServiceLineId on each
                // document and DocumentServId on each claim are filled from the parent's Id in
                // memory, not read from the database.
                return result;
            }
        }
    }
}
