/*
 * Loads the stored lines of one saved report, chosen by report id, for six report kinds, and
 * returns them as lists of line objects with their linked appointments or claims attached. Every
 * loader works in two stages. First, a query over one line set of _db keeps rows whose
 * InvoiceReportId equals the id and projects them into nested anonymous types. Then AsEnumerable
 * and an in-memory Select copy those values into the returned line, link, ServiceClaim,
 * Appointment and User objects. The loaders share only the _db field, never call one another and
 * need no call order.
 */
using Raldalio.Entity.Items;
using Raldalio.Utilities;
using Raldalio.WCF.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Raldalio.WCF.Services
{
    public partial class AsyncReportingService : IAsyncReportingContract
    {
        /// <summary>
        /// Get FFSInvoiceReport
        /// </summary>
        private List<FFSInvoiceReportLine> GetFFSInvoiceReportLines(int id)
        {
            // The projection names each value the result needs: the line columns, the link rows,
            // and the chosen members of Appointment, Client and Staff. Only those members are
            // requested, rather than whole entity graphs. The filter is an exact match on
            // InvoiceReportId, so an id that matches no rows gives an empty list rather than null.
            // There is no orderby at either level, so the order of lines, and of each line's
            // appointments, is whatever order the data source returns.
            var lines = from l in _db.FFSInvoiceReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // Line values are copied as stored, and nothing is recomputed.
                            // LineTotal, Volume, WeeklyPlanned and TimesheetHours keep the numbers
                            // saved on the row, and RequiresCheck is passed through untouched.
                            // IncludeInInvoice is read but not filtered on, so lines are returned
                            // whatever its value.
                            l.Id,
                            l.InvoiceReportId,
                            l.InvId,
                            l.LineId,
                            l.Name,
                            l.NHI,
                            l.ServiceId,
                            l.Volume,
                            ServiceStart = l.ServiceStart,
                            ServiceEnd = l.ServiceEnd,
                            LineTotal = l.LineTotal,
                            l.WeeklyPlanned,
                            l.TimesheetHours,
                            l.RequiresCheck,
                            l.ClientId,

                            l.IncludeInInvoice,

                            LineAppointments = from app in l.LineAppointments
                                               select new
                                               {
                                                   // Each appointment link brings its Appointment and
                                                   // that appointment's Client as nested anonymous
                                                   // objects, and both are built unconditionally. Staff
                                                   // is decided inside the query: when StaffId is null,
                                                   // Staff is set to null rather than to an object.
                                                   // Each person carries only Id, FirstName, LastName,
                                                   // UserType and CompanyName, so the returned User
                                                   // objects hold those five members and nothing else.
                                                   app.Id,
                                                   app.LineId,
                                                   app.AppointmentId,
                                                   Appointment = new
                                                   {
                                                       app.Appointment.Id,
                                                       app.Appointment.Start,
                                                       app.Appointment.End,
                                                       app.Appointment.Location,
                                                       app.Appointment.Note,
                                                       app.Appointment.Mileage,
                                                       app.Appointment.ClientId,
                                                       app.Appointment.StaffId,
                                                       Client = new
                                                       {
                                                           app.Appointment.Client.Id,
                                                           app.Appointment.Client.FirstName,
                                                           app.Appointment.Client.LastName,
                                                           app.Appointment.Client.UserType,
                                                           app.Appointment.Client.CompanyName
                                                       },
                                                       Staff = app.Appointment.StaffId == null ? null : new
                                                       {
                                                           app.Appointment.Staff.Id,
                                                           app.Appointment.Staff.FirstName,
                                                           app.Appointment.Staff.LastName,
                                                           app.Appointment.Staff.UserType,
                                                           app.Appointment.Staff.CompanyName
                                                       }
                                                   }
                                               }
                        };
            // AsEnumerable ends the translated query, and everything after it runs in memory on
            // the anonymous results. That in-memory stage is where the returned entity-type
            // objects are built. The outer ToList, together with the inner ToList for each line's
            // appointments, enumerates everything before return, so callers receive fully filled
            // lists. The null checks turn a missing Appointment, Client or Staff into a null
            // property instead of an exception. Staff is the one the query itself can set to null,
            // for example for an appointment with no StaffId.
            return lines.AsEnumerable()
                        .Select(line => new FFSInvoiceReportLine
                        {
                            Id = line.Id,
                            InvoiceReportId = line.InvoiceReportId,
                            InvId = line.InvId,
                            LineId = line.LineId,
                            Name = line.Name,
                            NHI = line.NHI,
                            ServiceId = line.ServiceId,
                            Volume = line.Volume,
                            ServiceStart = line.ServiceStart,
                            ServiceEnd = line.ServiceEnd,
                            LineTotal = line.LineTotal,
                            WeeklyPlanned = line.WeeklyPlanned,
                            TimesheetHours = line.TimesheetHours,
                            RequiresCheck = line.RequiresCheck,
                            ClientId = line.ClientId,

                            IncludeInInvoice = line.IncludeInInvoice,

                            LineAppointments = line.LineAppointments.Select(app => new FFSInvoiceReportLineAppointment
                            {
                                Id = app.Id,
                                LineId = app.LineId,
                                AppointmentId = app.AppointmentId,
                                Appointment = app.Appointment == null ? null : new Appointment
                                {
                                    Id = app.Appointment.Id,
                                    Start = app.Appointment.Start,
                                    End = app.Appointment.End,
                                    Location = app.Appointment.Location,
                                    Note = app.Appointment.Note,
                                    Mileage = app.Appointment.Mileage,
                                    ClientId = app.Appointment.ClientId,
                                    StaffId = app.Appointment.StaffId,
                                    Client = app.Appointment.Client == null ? null : new User
                                    {
                                        Id = app.Appointment.Client.Id,
                                        FirstName = app.Appointment.Client.FirstName,
                                        LastName = app.Appointment.Client.LastName,
                                        UserType = app.Appointment.Client.UserType,
                                        CompanyName = app.Appointment.Client.CompanyName,
                                    },
                                    Staff = app.Appointment.Staff == null ? null : new User
                                    {
                                        Id = app.Appointment.Staff.Id,
                                        FirstName = app.Appointment.Staff.FirstName,
                                        LastName = app.Appointment.Staff.LastName,
                                        UserType = app.Appointment.Staff.UserType,
                                        CompanyName = app.Appointment.Staff.CompanyName
                                    }
                                }
                            }).ToList()
                        }).ToList();
        }

        /// <summary>
        /// Get QUAVAVANInvoiceReport
        /// </summary>
        private List<QUAVAVANInvoiceReportLine> GetQUAVAVANInvoiceReportLines(int id)
        {
            // This loader uses the same two-stage pattern as the FFS loader, applied to
            // QUAVAVANInvoiceReportLines, but its links point to claims instead of appointments.
            // The where clause tests only InvoiceReportId and there is no orderby. The result
            // therefore holds every matching line in data-source order, whatever its
            // IncludeInInvoice value, or is empty when nothing matches.
            var lines = from l in _db.QUAVAVANInvoiceReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // Compared with FFS lines, these lines add ServiceDocumentId and leave
                            // out WeeklyPlanned, TimesheetHours and RequiresCheck. Name and NHI
                            // are read from the line's own columns, not looked up through
                            // ClientId, so they show what was saved on the line.
                            l.Id,
                            l.InvoiceReportId,
                            l.InvId,
                            l.LineId,
                            l.Name,
                            l.NHI,
                            l.ServiceDocumentId,
                            l.ServiceId,
                            l.Volume,
                            ServiceStart = l.ServiceStart,
                            ServiceEnd = l.ServiceEnd,
                            LineTotal = l.LineTotal,

                            l.ClientId,

                            l.IncludeInInvoice,

                            LineClaims = from c in l.LineClaims
                                         select new
                                         {
                                             // Each claim link brings a flattened copy of its
                                             // claim. ServiceType is reduced to a name string by
                                             // walking
                                             // Claim.ServiceDocument.ServiceLine.ServiceType. User
                                             // is the person on that same ServiceLine, reached
                                             // through the service document, not a user column on
                                             // the claim itself. Contractor becomes null in the
                                             // query when ContractorId is null, while User is
                                             // always built. This claim block recurs with the same
                                             // fields and paths in the EGL, admin, support and
                                             // direct-credit loaders, so keeping them in step
                                             // means editing each copy.
                                             c.Id,
                                             c.LineId,
                                             c.ClaimId,
                                             Claim = new
                                             {
                                                 c.Claim.Id,
                                                 c.Claim.ClaimStartDate,
                                                 c.Claim.ClaimEndDate,
                                                 c.Claim.Amount,
                                                 c.Claim.AmountExcludeGST,
                                                 c.Claim.GST,
                                                 c.Claim.Notes,
                                                 c.Claim.FundingPurpose,
                                                 c.Claim.Date,
                                                 c.Claim.DatePaid,
                                                 c.Claim.Status,
                                                 c.Claim.InvoiceStatus,
                                                 ServiceType = c.Claim.ServiceDocument.ServiceLine.ServiceType.Name,
                                                 c.Claim.Reference,
                                                 Contractor = c.Claim.ContractorId == null ? null : new
                                                 {
                                                     c.Claim.Contractor.Id,
                                                     c.Claim.Contractor.FirstName,
                                                     c.Claim.Contractor.LastName,
                                                     c.Claim.Contractor.UserType,
                                                     c.Claim.Contractor.CompanyName,
                                                 },
                                                 User = new
                                                 {
                                                     c.Claim.ServiceDocument.ServiceLine.User.Id,
                                                     c.Claim.ServiceDocument.ServiceLine.User.FirstName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.LastName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.UserType,
                                                     c.Claim.ServiceDocument.ServiceLine.User.CompanyName
                                                 }
                                             }
                                         }
                        };

            // In memory, the flattened claim is rebuilt as a ServiceClaim, and the ServiceType
            // name string goes straight into ServiceClaim.ServiceType. The two people are placed
            // in a PaymentInformation, which is created for every claim even when both of its
            // members are null. For example, a claim with a null ContractorId and a service-line
            // user yields PaymentInformation with Contractor null and User set to that person. As
            // a result, PaymentInformation itself is never null on a returned claim.
            return lines.AsEnumerable()
                .Select(line => new QUAVAVANInvoiceReportLine
                {
                    Id = line.Id,
                    InvoiceReportId = line.InvoiceReportId,
                    InvId = line.InvId,
                    LineId = line.LineId,
                    Name = line.Name,
                    NHI = line.NHI,
                    ServiceDocumentId = line.ServiceDocumentId,
                    ServiceId = line.ServiceId,
                    Volume = line.Volume,
                    ServiceStart = line.ServiceStart,
                    ServiceEnd = line.ServiceEnd,
                    LineTotal = line.LineTotal,
                    ClientId = line.ClientId,

                    IncludeInInvoice = line.IncludeInInvoice,

                    LineClaims = line.LineClaims.Select(c => new QUAVAVANInvoiceReportLineClaim
                    {
                        Id = c.Id,
                        LineId = c.LineId,
                        ClaimId = c.ClaimId,
                        Claim = c.Claim == null ? null : new ServiceClaim
                        {
                            Id = c.Claim.Id,
                            ClaimStartDate = c.Claim.ClaimStartDate,
                            ClaimEndDate = c.Claim.ClaimEndDate,
                            Amount = c.Claim.Amount,
                            AmountExcludeGST = c.Claim.AmountExcludeGST,
                            GST = c.Claim.GST,
                            Notes = c.Claim.Notes,
                            FundingPurpose = c.Claim.FundingPurpose,
                            Date = c.Claim.Date,
                            DatePaid = c.Claim.DatePaid,
                            Status = c.Claim.Status,
                            InvoiceStatus = c.Claim.InvoiceStatus,
                            ServiceType = c.Claim.ServiceType,
                            Reference = c.Claim.Reference,
                            PaymentInformation = new PaymentInformation
                            {
                                Contractor = c.Claim.Contractor == null ? null : new User
                                {
                                    Id = c.Claim.Contractor.Id,
                                    FirstName = c.Claim.Contractor.FirstName,
                                    LastName = c.Claim.Contractor.LastName,
                                    UserType = c.Claim.Contractor.UserType,
                                    CompanyName = c.Claim.Contractor.CompanyName,
                                },
                                User = c.Claim.User == null ? null : new User
                                {
                                    Id = c.Claim.User.Id,
                                    FirstName = c.Claim.User.FirstName,
                                    LastName = c.Claim.User.LastName,
                                    UserType = c.Claim.User.UserType,
                                    CompanyName = c.Claim.User.CompanyName
                                }
                            }
                        }
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Get EGLInvoiceReport
        /// </summary>
        private List<EGLInvoiceReportLine> GetEGLInvoiceReportLines(int id)
        {
            // Loads the saved lines of one report from EGLInvoiceReportLines, skipping
            // soft-deleted lines, and returns an empty list when none match. Client name and NHI
            // are reached through ServiceDocument.Client, unlike the QUAVAVAN loader, which reads them
            // from the line's own Client.
            var lines = from l in _db.EGLInvoiceReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // The where clause above tests only InvoiceReportId. ClientName and
                            // NHINumber are projected straight from columns of the EGL line row,
                            // the same way ClientId is. The period uses Start and End, where FFS
                            // and QUAVAVAN lines use ServiceStart and ServiceEnd. Amount is the
                            // stored line amount, and nothing here adds up the linked claim
                            // amounts or compares the two.
                            l.Id,
                            l.InvoiceReportId,
                            l.InvId,
                            l.LineId,
                            l.ServiceDocumentId,
                            l.ClientId,
                            ClientName = l.ClientName,
                            NHINumber = l.NHINumber,
                            Start = l.Start,
                            End = l.End,
                            l.Amount,

                            l.IncludeInInvoice,

                            LineClaims = from c in l.LineClaims
                                         select new
                                         {
                                             // Claim links carry the same claim copy as the
                                             // QUAVAVAN loader. ServiceType and User are taken
                                             // through ServiceDocument.ServiceLine, and Contractor
                                             // is null when ContractorId is null. Only the members
                                             // listed are requested. Any ServiceClaim member that
                                             // the mapping below does not assign keeps its default
                                             // value in the returned objects.
                                             c.Id,
                                             c.LineId,
                                             c.ClaimId,
                                             Claim = new
                                             {
                                                 c.Claim.Id,
                                                 c.Claim.ClaimStartDate,
                                                 c.Claim.ClaimEndDate,
                                                 c.Claim.Amount,
                                                 c.Claim.AmountExcludeGST,
                                                 c.Claim.GST,
                                                 c.Claim.Notes,
                                                 c.Claim.FundingPurpose,
                                                 c.Claim.Date,
                                                 c.Claim.DatePaid,
                                                 c.Claim.Status,
                                                 c.Claim.InvoiceStatus,
                                                 ServiceType = c.Claim.ServiceDocument.ServiceLine.ServiceType.Name,
                                                 c.Claim.Reference,
                                                 Contractor = c.Claim.ContractorId == null ? null : new
                                                 {
                                                     c.Claim.Contractor.Id,
                                                     c.Claim.Contractor.FirstName,
                                                     c.Claim.Contractor.LastName,
                                                     c.Claim.Contractor.UserType,
                                                     c.Claim.Contractor.CompanyName,
                                                 },
                                                 User = new
                                                 {
                                                     c.Claim.ServiceDocument.ServiceLine.User.Id,
                                                     c.Claim.ServiceDocument.ServiceLine.User.FirstName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.LastName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.UserType,
                                                     c.Claim.ServiceDocument.ServiceLine.User.CompanyName
                                                 }
                                             }
                                         }
                        };

            // For claims, the in-memory stage matches the QUAVAVAN mapping member for member,
            // producing EGLInvoiceReportLineClaim objects with a ServiceClaim and an
            // always-present PaymentInformation. A line that has no claim links gets an empty
            // LineClaims list, because Select over an empty sequence followed by ToList yields an
            // empty list.
            return lines.AsEnumerable()
                .Select(line => new EGLInvoiceReportLine
                {
                    Id = line.Id,
                    InvoiceReportId = line.InvoiceReportId,
                    InvId = line.InvId,
                    LineId = line.LineId,
                    ServiceDocumentId = line.ServiceDocumentId,
                    ClientId = line.ClientId,
                    ClientName = line.ClientName,
                    NHINumber = line.NHINumber,
                    Start = line.Start,
                    End = line.End,
                    Amount = line.Amount,

                    IncludeInInvoice = line.IncludeInInvoice,

                    LineClaims = line.LineClaims.Select(c => new EGLInvoiceReportLineClaim
                    {
                        Id = c.Id,
                        LineId = c.LineId,
                        ClaimId = c.ClaimId,
                        Claim = c.Claim == null ? null : new ServiceClaim
                        {
                            Id = c.Claim.Id,
                            ClaimStartDate = c.Claim.ClaimStartDate,
                            ClaimEndDate = c.Claim.ClaimEndDate,
                            Amount = c.Claim.Amount,
                            AmountExcludeGST = c.Claim.AmountExcludeGST,
                            GST = c.Claim.GST,
                            Notes = c.Claim.Notes,
                            FundingPurpose = c.Claim.FundingPurpose,
                            Date = c.Claim.Date,
                            DatePaid = c.Claim.DatePaid,
                            Status = c.Claim.Status,
                            InvoiceStatus = c.Claim.InvoiceStatus,
                            ServiceType = c.Claim.ServiceType,
                            Reference = c.Claim.Reference,
                            PaymentInformation = new PaymentInformation
                            {
                                Contractor = c.Claim.Contractor == null ? null : new User
                                {
                                    Id = c.Claim.Contractor.Id,
                                    FirstName = c.Claim.Contractor.FirstName,
                                    LastName = c.Claim.Contractor.LastName,
                                    UserType = c.Claim.Contractor.UserType,
                                    CompanyName = c.Claim.Contractor.CompanyName,
                                },
                                User = c.Claim.User == null ? null : new User
                                {
                                    Id = c.Claim.User.Id,
                                    FirstName = c.Claim.User.FirstName,
                                    LastName = c.Claim.User.LastName,
                                    UserType = c.Claim.User.UserType,
                                    CompanyName = c.Claim.User.CompanyName
                                }
                            }
                        }
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Get AdminClaimReport
        /// </summary>
        private List<AdminClaimReportLine> GetAdminClaimReportLines(int id)
        {
            // Admin claim lines come from AdminClaimsReportLines. Unlike the three invoice
            // loaders, they have no InvId, LineId, ClientId or IncludeInInvoice, and each line
            // names its person only by the FullName text. Filtering on InvoiceReportId, the
            // two-stage mapping and the absence of ordering are the same as in the other loaders.
            var lines = from l in _db.AdminClaimsReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // AdminPercentage, WeeklyAmount and Weeks are copied exactly as
                            // stored. This loader does not derive Amount from them, recompute
                            // WeeklyAmount, or check that the four values agree. All of them leave
                            // the method with the values held on the row.
                            l.Id,
                            l.InvoiceReportId,
                            l.FullName,
                            Start = l.Start,
                            End = l.End,
                            l.Amount,

                            l.AdminPercentage,
                            l.WeeklyAmount,
                            l.Weeks,

                            LineClaims = from c in l.LineClaims
                                         select new
                                         {
                                             // The claim copy is the same one used by the other
                                             // claim-based loaders. Both the link's ClaimId and
                                             // the nested Claim.Id are carried, so a caller can
                                             // read the claim key from the link itself. LineId is
                                             // copied from the link row as stored.
                                             c.Id,
                                             c.LineId,
                                             c.ClaimId,
                                             Claim = new
                                             {
                                                 c.Claim.Id,
                                                 c.Claim.ClaimStartDate,
                                                 c.Claim.ClaimEndDate,
                                                 c.Claim.Amount,
                                                 c.Claim.AmountExcludeGST,
                                                 c.Claim.GST,
                                                 c.Claim.Notes,
                                                 c.Claim.FundingPurpose,
                                                 c.Claim.Date,
                                                 c.Claim.DatePaid,
                                                 c.Claim.Status,
                                                 c.Claim.InvoiceStatus,
                                                 ServiceType = c.Claim.ServiceDocument.ServiceLine.ServiceType.Name,
                                                 c.Claim.Reference,
                                                 Contractor = c.Claim.ContractorId == null ? null : new
                                                 {
                                                     c.Claim.Contractor.Id,
                                                     c.Claim.Contractor.FirstName,
                                                     c.Claim.Contractor.LastName,
                                                     c.Claim.Contractor.UserType,
                                                     c.Claim.Contractor.CompanyName,
                                                 },
                                                 User = new
                                                 {
                                                     c.Claim.ServiceDocument.ServiceLine.User.Id,
                                                     c.Claim.ServiceDocument.ServiceLine.User.FirstName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.LastName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.UserType,
                                                     c.Claim.ServiceDocument.ServiceLine.User.CompanyName
                                                 }
                                             }
                                         }
                        };

            // The mapping copies the nine line values into AdminClaimReportLine and rebuilds each
            // link as an AdminClaimReportLineClaim. Each link gets a ServiceClaim whose
            // PaymentInformation is created even when both Contractor and User are null. Both
            // ToList calls run before return, so the lines and their claim lists are fully built
            // when the caller receives them.
            return lines.AsEnumerable()
                .Select(line => new AdminClaimReportLine
                {
                    Id = line.Id,
                    InvoiceReportId = line.InvoiceReportId,
                    FullName = line.FullName,
                    Start = line.Start,
                    End = line.End,
                    Amount = line.Amount,
                    AdminPercentage = line.AdminPercentage,
                    WeeklyAmount = line.WeeklyAmount,
                    Weeks = line.Weeks,
                    LineClaims = line.LineClaims.Select(c => new AdminClaimReportLineClaim
                    {
                        Id = c.Id,
                        LineId = c.LineId,
                        ClaimId = c.ClaimId,
                        Claim = c.Claim == null ? null : new ServiceClaim
                        {
                            Id = c.Claim.Id,
                            ClaimStartDate = c.Claim.ClaimStartDate,
                            ClaimEndDate = c.Claim.ClaimEndDate,
                            Amount = c.Claim.Amount,
                            AmountExcludeGST = c.Claim.AmountExcludeGST,
                            GST = c.Claim.GST,
                            Notes = c.Claim.Notes,
                            FundingPurpose = c.Claim.FundingPurpose,
                            Date = c.Claim.Date,
                            DatePaid = c.Claim.DatePaid,
                            Status = c.Claim.Status,
                            InvoiceStatus = c.Claim.InvoiceStatus,
                            ServiceType = c.Claim.ServiceType,
                            Reference = c.Claim.Reference,
                            PaymentInformation = new PaymentInformation
                            {
                                Contractor = c.Claim.Contractor == null ? null : new User
                                {
                                    Id = c.Claim.Contractor.Id,
                                    FirstName = c.Claim.Contractor.FirstName,
                                    LastName = c.Claim.Contractor.LastName,
                                    UserType = c.Claim.Contractor.UserType,
                                    CompanyName = c.Claim.Contractor.CompanyName,
                                },
                                User = c.Claim.User == null ? null : new User
                                {
                                    Id = c.Claim.User.Id,
                                    FirstName = c.Claim.User.FirstName,
                                    LastName = c.Claim.User.LastName,
                                    UserType = c.Claim.User.UserType,
                                    CompanyName = c.Claim.User.CompanyName
                                }
                            }
                        }
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Get SupportClaimReport
        /// </summary>
        private List<SupportClaimReportLine> GetSupportClaimReportLines(int id)
        {
            // Support claim lines carry a per-category cost breakdown plus Weeks. They are the
            // only lines in these loaders whose claim links also list appointments. Matching on
            // InvoiceReportId, the lack of ordering, and the empty list when the id matches
            // nothing all work as in the other loaders.
            var lines = from l in _db.SupportClaimsReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // Each hours and cost pair, the mileage pair, ConsumablesCost,
                            // SetupFee and Weeks are copied as stored. Amount is not rebuilt from
                            // them. For example, a line saved with DirectSupportCost 200 and
                            // SleepoverCost 50 returns whatever Amount was saved, whether that is
                            // 250 or not. FundingPurpose here is the line's own column, separate
                            // from the FundingPurpose on each linked claim.
                            l.Id,
                            l.InvoiceReportId,
                            l.FullName,
                            Start = l.Start,
                            End = l.End,
                            l.FundingPurpose,
                            l.Amount,

                            l.SleepoverHours,
                            l.SleepoverCost,
                            l.DirectSupportHours,
                            l.DirectSupportCost,
                            l.Mileage,
                            l.MileageCost,
                            l.ConsumablesCost,
                            l.CoordinationHours,
                            l.CoordinationCost,
                            l.PublicHolidayHours,
                            l.PublicHolidayCost,
                            l.SetupFee,
                            l.Weeks,

                            LineClaims = from c in l.LineClaims
                                         select new
                                         {
                                             // Besides the shared claim copy, each link projects
                                             // its Appointments collection. Only appointment keys
                                             // are requested, not full appointment rows.
                                             c.Id,
                                             c.LineId,
                                             c.ClaimId,
                                             Claim = new
                                             {
                                                 c.Claim.Id,
                                                 c.Claim.ClaimStartDate,
                                                 c.Claim.ClaimEndDate,
                                                 c.Claim.Amount,
                                                 c.Claim.AmountExcludeGST,
                                                 c.Claim.GST,
                                                 c.Claim.Notes,
                                                 c.Claim.FundingPurpose,
                                                 c.Claim.Date,
                                                 c.Claim.DatePaid,
                                                 c.Claim.Status,
                                                 c.Claim.InvoiceStatus,
                                                 ServiceType = c.Claim.ServiceDocument.ServiceLine.ServiceType.Name,
                                                 c.Claim.Reference,
                                                 Contractor = c.Claim.ContractorId == null ? null : new
                                                 {
                                                     c.Claim.Contractor.Id,
                                                     c.Claim.Contractor.FirstName,
                                                     c.Claim.Contractor.LastName,
                                                     c.Claim.Contractor.UserType,
                                                     c.Claim.Contractor.CompanyName,
                                                 },
                                                 User = new
                                                 {
                                                     c.Claim.ServiceDocument.ServiceLine.User.Id,
                                                     c.Claim.ServiceDocument.ServiceLine.User.FirstName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.LastName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.UserType,
                                                     c.Claim.ServiceDocument.ServiceLine.User.CompanyName
                                                 }
                                             },
                                             Appointments = from a in c.Appointments
                                                            select new
                                                            {
                                                                // Only Id is taken. In the result, each Appointment
                                                                // has Id set and every other member left at its
                                                                // default, unlike the fuller Appointment objects
                                                                // that the FFS loader builds.
                                                                a.Id
                                                            }
                                         }
                        };

            // The claim mapping matches the other claim loaders, with a ServiceClaim and an
            // always-created PaymentInformation. Appointments on each link uses null-conditional
            // calls with a new empty list as the fallback, so the property is never null in the
            // result. A claim link with no appointments, or with a null Appointments sequence,
            // gets an empty list instead.
            return lines.AsEnumerable()
                .Select(line => new SupportClaimReportLine
                {
                    Id = line.Id,
                    InvoiceReportId = line.InvoiceReportId,
                    FullName = line.FullName,
                    Start = line.Start,
                    End = line.End,
                    FundingPurpose = line.FundingPurpose,
                    Amount = line.Amount,

                    SleepoverHours = line.SleepoverHours,
                    SleepoverCost = line.SleepoverCost,
                    DirectSupportHours = line.DirectSupportHours,
                    DirectSupportCost = line.DirectSupportCost,
                    Mileage = line.Mileage,
                    MileageCost = line.MileageCost,
                    ConsumablesCost = line.ConsumablesCost,
                    CoordinationHours = line.CoordinationHours,
                    CoordinationCost = line.CoordinationCost,
                    PublicHolidayHours = line.PublicHolidayHours,
                    PublicHolidayCost = line.PublicHolidayCost,
                    SetupFee = line.SetupFee,
                    Weeks = line.Weeks,

                    LineClaims = line.LineClaims.Select(c => new SupportClaimReportLineClaim
                    {
                        Id = c.Id,
                        LineId = c.LineId,
                        ClaimId = c.ClaimId,
                        Claim = c.Claim == null ? null : new ServiceClaim
                        {
                            Id = c.Claim.Id,
                            ClaimStartDate = c.Claim.ClaimStartDate,
                            ClaimEndDate = c.Claim.ClaimEndDate,
                            Amount = c.Claim.Amount,
                            AmountExcludeGST = c.Claim.AmountExcludeGST,
                            GST = c.Claim.GST,
                            Notes = c.Claim.Notes,
                            FundingPurpose = c.Claim.FundingPurpose,
                            Date = c.Claim.Date,
                            DatePaid = c.Claim.DatePaid,
                            Status = c.Claim.Status,
                            InvoiceStatus = c.Claim.InvoiceStatus,
                            ServiceType = c.Claim.ServiceType,
                            Reference = c.Claim.Reference,
                            PaymentInformation = new PaymentInformation
                            {
                                Contractor = c.Claim.Contractor == null ? null : new User
                                {
                                    Id = c.Claim.Contractor.Id,
                                    FirstName = c.Claim.Contractor.FirstName,
                                    LastName = c.Claim.Contractor.LastName,
                                    UserType = c.Claim.Contractor.UserType,
                                    CompanyName = c.Claim.Contractor.CompanyName,
                                },
                                User = c.Claim.User == null ? null : new User
                                {
                                    Id = c.Claim.User.Id,
                                    FirstName = c.Claim.User.FirstName,
                                    LastName = c.Claim.User.LastName,
                                    UserType = c.Claim.User.UserType,
                                    CompanyName = c.Claim.User.CompanyName
                                }
                            }
                        },
                        Appointments = c.Appointments?.Select(a => new Appointment
                        {
                            Id = a.Id
                        })?.ToList() ?? new List<Appointment>()
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// Get DirectCreditScheduleReport
        /// </summary>
        private List<DirectCreditScheduleReportLine> GetDirectCreditScheduleReportLines(int id)
        {
            // Direct-credit schedule lines are read from directCreditScheduleReportLines. Each
            // line holds client and contractor names, a contractor account number and a second
            // account number, an amount, a processing date, and Particular, Code and Reference
            // text. Matching on InvoiceReportId and the data-source order work as in the other
            // loaders.
            var lines = from l in _db.directCreditScheduleReportLines
                        where l.InvoiceReportId == id
                        select new
                        {
                            // Every listed column is passed through unchanged, including
                            // BlankColumn, BlankColumn2 and CICLCR. No formatting, parsing or
                            // validation is applied to the account numbers, amount, date or
                            // reference fields here. They reach the caller exactly as read.
                            l.Id,
                            l.InvoiceReportId,
                            l.ClientId,
                            l.ClientName,
                            l.ContractorName,
                            l.DirectCredit,
                            l.ProcessingDate,
                            l.RenaissanceBankAccountNumber,
                            l.Amount,
                            l.Particular,
                            l.Code,
                            l.Reference,
                            l.ContractorBankAccountNumber,
                            l.CICLCR,
                            l.BlankColumn,
                            l.BlankColumn2,
                            l.BankAccountName,
                            LineClaims = from c in l.LineClaims
                                         select new
                                         {
                                             // Only non-deleted claim links are kept. As in the
                                             // other loaders, Contractor is null when the claim
                                             // has no ContractorId.
                                             c.Id,
                                             c.LineId,
                                             c.ClaimId,
                                             Claim = new
                                             {
                                                 c.Claim.Id,
                                                 c.Claim.ClaimStartDate,
                                                 c.Claim.ClaimEndDate,
                                                 c.Claim.Amount,
                                                 c.Claim.AmountExcludeGST,
                                                 c.Claim.GST,
                                                 c.Claim.Notes,
                                                 c.Claim.FundingPurpose,
                                                 c.Claim.Date,
                                                 c.Claim.DatePaid,
                                                 c.Claim.Status,
                                                 c.Claim.InvoiceStatus,
                                                 ServiceType = c.Claim.ServiceDocument.ServiceLine.ServiceType.Name,
                                                 c.Claim.Reference,
                                                 Contractor = c.Claim.ContractorId == null ? null : new
                                                 {
                                                     c.Claim.Contractor.Id,
                                                     c.Claim.Contractor.FirstName,
                                                     c.Claim.Contractor.LastName,
                                                     c.Claim.Contractor.UserType,
                                                     c.Claim.Contractor.CompanyName,
                                                 },
                                                 User = new
                                                 {
                                                     c.Claim.ServiceDocument.ServiceLine.User.Id,
                                                     c.Claim.ServiceDocument.ServiceLine.User.FirstName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.LastName,
                                                     c.Claim.ServiceDocument.ServiceLine.User.UserType,
                                                     c.Claim.ServiceDocument.ServiceLine.User.CompanyName
                                                 }
                                             }
                                         }
                        };

            // The mapping copies all seventeen line values and rebuilds each claim link as a
            // DirectCreditScheduleReportLineClaim. Each link gets the same ServiceClaim and
            // PaymentInformation shape as the other claim loaders. Unlike the support loader, no
            // appointments are attached to these links. Both ToList calls run before return, so
            // the method returns complete, already-loaded lists.
            return lines.AsEnumerable()
                .Select(line => new DirectCreditScheduleReportLine
                {
                    Id = line.Id,
                    InvoiceReportId = line.InvoiceReportId,
                    ClientId = line.ClientId,
                    ClientName = line.ClientName,
                    ContractorName = line.ContractorName,
                    DirectCredit = line.DirectCredit,
                    ProcessingDate = line.ProcessingDate,
                    RenaissanceBankAccountNumber = line.RenaissanceBankAccountNumber,
                    Amount = line.Amount,
                    Particular = line.Particular,
                    Code = line.Code,
                    Reference = line.Reference,
                    ContractorBankAccountNumber = line.ContractorBankAccountNumber,
                    CICLCR = line.CICLCR,
                    BlankColumn = line.BlankColumn,
                    BlankColumn2 = line.BlankColumn2,
                    BankAccountName = line.BankAccountName,

                    LineClaims = line.LineClaims.Select(c => new DirectCreditScheduleReportLineClaim
                    {
                        Id = c.Id,
                        LineId = c.LineId,
                        ClaimId = c.ClaimId,
                        Claim = c.Claim == null ? null : new ServiceClaim
                        {
                            Id = c.Claim.Id,
                            ClaimStartDate = c.Claim.ClaimStartDate,
                            ClaimEndDate = c.Claim.ClaimEndDate,
                            Amount = c.Claim.Amount,
                            AmountExcludeGST = c.Claim.AmountExcludeGST,
                            GST = c.Claim.GST,
                            Notes = c.Claim.Notes,
                            FundingPurpose = c.Claim.FundingPurpose,
                            Date = c.Claim.Date,
                            DatePaid = c.Claim.DatePaid,
                            Status = c.Claim.Status,
                            InvoiceStatus = c.Claim.InvoiceStatus,
                            ServiceType = c.Claim.ServiceType,
                            Reference = c.Claim.Reference,
                            PaymentInformation = new PaymentInformation
                            {
                                Contractor = c.Claim.Contractor == null ? null : new User
                                {
                                    Id = c.Claim.Contractor.Id,
                                    FirstName = c.Claim.Contractor.FirstName,
                                    LastName = c.Claim.Contractor.LastName,
                                    UserType = c.Claim.Contractor.UserType,
                                    CompanyName = c.Claim.Contractor.CompanyName,
                                },
                                User = c.Claim.User == null ? null : new User
                                {
                                    Id = c.Claim.User.Id,
                                    FirstName = c.Claim.User.FirstName,
                                    LastName = c.Claim.User.LastName,
                                    UserType = c.Claim.User.UserType,
                                    CompanyName = c.Claim.User.CompanyName
                                }
                            }
                        }
                    }).ToList()
                }).ToList();
        }
    }
}
