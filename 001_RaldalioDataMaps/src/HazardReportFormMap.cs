/*
 * Maps eight document and form entity types to their own tables, leaving keys and columns to
 * Entity Framework conventions, and links each hazard report form to its documents.
 */
using System.Data.Entity.ModelConfiguration;
using Raldalio.Entity.Entity;

namespace Raldalio.Data.Maps
{
    /// <summary>
    /// Hazard documents are stored in documentshazard; HazardReportFormMap below requires each of
    /// them to reference a parent report through HazardReportId.
    /// </summary>
    internal class HazardDocumentMap : EntityTypeConfiguration<HazardDocumentEntity>
    {
        public HazardDocumentMap()
        {
            this.ToTable("documentshazard");
        }
    }

    internal class ClientReviewDocumentMap : EntityTypeConfiguration<ClientReviewDocumentEntity>
    {
        public ClientReviewDocumentMap()
        {
            this.ToTable("documentsclientreview");
        }
    }

    internal class EmployeeAccidentDocumentMap : EntityTypeConfiguration<EmployeeAccidentDocumentEntity>
    {
        public EmployeeAccidentDocumentMap()
        {
            this.ToTable("documentsemployeeaccident");
        }
    }

    internal class ServiceClaimDocumentMap : EntityTypeConfiguration<ServiceClaimDocumentEntity>
    {
        public ServiceClaimDocumentMap()
        {
            // The table name documentsClaim is used exactly as written, including its capital C.
            this.ToTable("documentsClaim");
        }
    }

    internal class ServiceDocumentDocumentMap : EntityTypeConfiguration<ServiceDocumentDocumentEntity>
    {
        public ServiceDocumentDocumentMap()
        {
            this.ToTable("documentsservices");
        }
    }

    internal class UserDocumentMap : EntityTypeConfiguration<UserDocumentEntity>
    {
        public UserDocumentMap()
        {
            this.ToTable("documentsuser");
        }
    }

    /// <summary>
    /// Only the table name is set here, so the key and column mapping come from Entity Framework
    /// naming conventions.
    /// </summary>
    internal class EmployeeAccidentFormMap : EntityTypeConfiguration<EmployeeAccidentFormEntity>
    {
        public EmployeeAccidentFormMap()
        {
            this.ToTable("formEmployeeAccident");
        }
    }

    internal class HazardReportFormMap : EntityTypeConfiguration<HazardReportFormEntity>
    {
        public HazardReportFormMap()
        {
            this.ToTable("formHazardReport");

            // One report owns many documents, and because HazardReportId is non-nullable, a
            // document cannot be saved without its report.
            this.HasMany(p => p.Documents)
                .WithRequired(p => p.HazardReport)
                .HasForeignKey(p => p.HazardReportId);
        }
    }
}
