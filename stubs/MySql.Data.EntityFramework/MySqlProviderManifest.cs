// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// The provider manifest: the MariaDB store types and how EDM types map to them and back.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Xml;

namespace MySql.Data.EntityFramework
{
    public sealed class MySqlProviderManifest : DbXmlEnabledProviderManifest
    {
        // Strings up to this length are varchar(n); longer or unbounded ones are longtext (varchar counts
        // toward MariaDB's 64 KB row limit, text types don't). The same holds for varbinary/longblob.
        internal const int MaxVarLength = 1000;

        const string Xml = @"<?xml version='1.0' encoding='utf-8'?>
<ProviderManifest Namespace='MySql' xmlns='http://schemas.microsoft.com/ado/2006/04/edm/providermanifest'>
  <Types>
    <Type Name='bool' PrimitiveTypeKind='Boolean' />
    <Type Name='bit' PrimitiveTypeKind='Boolean' />
    <Type Name='tinyint' PrimitiveTypeKind='Byte' />
    <Type Name='smallint' PrimitiveTypeKind='Int16' />
    <Type Name='int' PrimitiveTypeKind='Int32' />
    <Type Name='bigint' PrimitiveTypeKind='Int64' />
    <Type Name='float' PrimitiveTypeKind='Single' />
    <Type Name='double' PrimitiveTypeKind='Double' />
    <Type Name='decimal' PrimitiveTypeKind='Decimal'>
      <FacetDescriptions>
        <Precision Minimum='1' Maximum='65' DefaultValue='18' Constant='false' />
        <Scale Minimum='0' Maximum='30' DefaultValue='2' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='datetime' PrimitiveTypeKind='DateTime'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='time' PrimitiveTypeKind='Time'>
      <FacetDescriptions>
        <Precision Minimum='0' Maximum='6' DefaultValue='6' Constant='false' />
      </FacetDescriptions>
    </Type>
    <Type Name='guid' PrimitiveTypeKind='Guid' />
    <Type Name='char' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='255' DefaultValue='1' Constant='false' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='true' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='varchar' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='16383' DefaultValue='255' Constant='false' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='longtext' PrimitiveTypeKind='String'>
      <FacetDescriptions>
        <MaxLength DefaultValue='1073741823' Constant='true' />
        <Unicode DefaultValue='true' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='binary' PrimitiveTypeKind='Binary'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='255' DefaultValue='1' Constant='false' />
        <FixedLength DefaultValue='true' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='varbinary' PrimitiveTypeKind='Binary'>
      <FacetDescriptions>
        <MaxLength Minimum='1' Maximum='65535' DefaultValue='255' Constant='false' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
    <Type Name='longblob' PrimitiveTypeKind='Binary'>
      <FacetDescriptions>
        <MaxLength DefaultValue='2147483647' Constant='true' />
        <FixedLength DefaultValue='false' Constant='true' />
      </FacetDescriptions>
    </Type>
  </Types>
</ProviderManifest>";

        public MySqlProviderManifest() : base(XmlReader.Create(new StringReader(Xml)))
        {
        }

        PrimitiveType Store(string name) => StoreTypeNameToStorePrimitiveType[name];

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var name = storeType.EdmType.Name.ToLowerInvariant();
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            switch (name)
            {
                case "char":
                case "varchar":
                    return TypeUsage.CreateStringTypeUsage(edm, true, name == "char", Facet(storeType, "MaxLength", 255));
                case "longtext":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "binary":
                case "varbinary":
                    return TypeUsage.CreateBinaryTypeUsage(edm, name == "binary", Facet(storeType, "MaxLength", 255));
                case "longblob":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "decimal":
                    return TypeUsage.CreateDecimalTypeUsage(edm, (byte)Facet(storeType, "Precision", 18), (byte)Facet(storeType, "Scale", 2));
                case "datetime":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, (byte)Facet(storeType, "Precision", 6));
                case "time":
                    return TypeUsage.CreateTimeTypeUsage(edm, (byte)Facet(storeType, "Precision", 6));
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            if (!(edmType.EdmType is PrimitiveType primitive))
            {
                throw new ProviderIncompatibleException("MariaDB has no store type for " + edmType.EdmType.FullName + ".");
            }
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return TypeUsage.CreateDefaultTypeUsage(Store("bool"));
                case PrimitiveTypeKind.Byte: return TypeUsage.CreateDefaultTypeUsage(Store("tinyint"));
                case PrimitiveTypeKind.Int16: return TypeUsage.CreateDefaultTypeUsage(Store("smallint"));
                case PrimitiveTypeKind.Int32: return TypeUsage.CreateDefaultTypeUsage(Store("int"));
                case PrimitiveTypeKind.Int64: return TypeUsage.CreateDefaultTypeUsage(Store("bigint"));
                case PrimitiveTypeKind.Single: return TypeUsage.CreateDefaultTypeUsage(Store("float"));
                case PrimitiveTypeKind.Double: return TypeUsage.CreateDefaultTypeUsage(Store("double"));
                case PrimitiveTypeKind.Guid: return TypeUsage.CreateDefaultTypeUsage(Store("guid"));
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(Store("decimal"), (byte)Facet(edmType, "Precision", 18), (byte)Facet(edmType, "Scale", 2));
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(Store("datetime"), (byte)Math.Min(6, Facet(edmType, "Precision", 6)));
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(Store("time"), (byte)Math.Min(6, Facet(edmType, "Precision", 6)));
                case PrimitiveTypeKind.String:
                {
                    var max = Facet(edmType, "MaxLength", -1);
                    var fixedLength = Facet(edmType, "FixedLength", false);
                    if (max > 0 && fixedLength && max <= 255)
                    {
                        return TypeUsage.CreateStringTypeUsage(Store("char"), true, true, max);
                    }
                    return max > 0 && max <= MaxVarLength
                        ? TypeUsage.CreateStringTypeUsage(Store("varchar"), true, false, max)
                        : TypeUsage.CreateStringTypeUsage(Store("longtext"), true, false);
                }
                case PrimitiveTypeKind.Binary:
                {
                    var max = Facet(edmType, "MaxLength", -1);
                    var fixedLength = Facet(edmType, "FixedLength", false);
                    if (max > 0 && fixedLength && max <= 255)
                    {
                        return TypeUsage.CreateBinaryTypeUsage(Store("binary"), true, max);
                    }
                    return max > 0 && max <= MaxVarLength
                        ? TypeUsage.CreateBinaryTypeUsage(Store("varbinary"), false, max)
                        : TypeUsage.CreateBinaryTypeUsage(Store("longblob"), false);
                }
                default:
                    throw new ProviderIncompatibleException("MariaDB has no store type for " + primitive.PrimitiveTypeKind + ".");
            }
        }

        // A facet's value, or the fallback when the facet is absent, null or unbounded.
        internal static int Facet(TypeUsage type, string name, int fallback)
        {
            return type.Facets.TryGetValue(name, false, out var facet) && facet.Value != null && !facet.IsUnbounded
                ? Convert.ToInt32(facet.Value) : fallback;
        }

        internal static bool Facet(TypeUsage type, string name, bool fallback)
        {
            return type.Facets.TryGetValue(name, false, out var facet) && facet.Value is bool value ? value : fallback;
        }

        // SQL Server's DATEDIFF(datepart, start, end), which SqlFunctions.DateDiff names; each date may be a
        // date or a string. SqlGenerator writes it in MariaDB's terms.
        public override ReadOnlyCollection<EdmFunction> GetStoreFunctions()
        {
            var functions = base.GetStoreFunctions().ToList();
            foreach (var start in new[] { "datetime", "longtext" })
            {
                foreach (var end in new[] { "datetime", "longtext" })
                {
                    functions.Add(EdmFunction.Create("DATEDIFF", "SqlServer", DataSpace.SSpace, new EdmFunctionPayload
                    {
                        IsBuiltIn = true,
                        IsComposable = true,
                        ParameterTypeSemantics = ParameterTypeSemantics.AllowImplicitConversion,
                        ReturnParameters = new[] { FunctionParameter.Create("ReturnType", Store("int"), ParameterMode.ReturnValue) },
                        Parameters = new[]
                        {
                            FunctionParameter.Create("datepart", Store("longtext"), ParameterMode.In),
                            FunctionParameter.Create("startdate", Store(start), ParameterMode.In),
                            FunctionParameter.Create("enddate", Store(end), ParameterMode.In)
                        }
                    }, null));
                }
            }
            return functions.AsReadOnly();
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = '~';
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            return argument.Replace("~", "~~").Replace("%", "~%").Replace("_", "~_");
        }

        public override bool SupportsInExpression() => true;

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Only the designer's schema reading asks for these; code first never does.
            throw new ProviderIncompatibleException("The MariaDB provider has no " + informationType + ".");
        }
    }
}
