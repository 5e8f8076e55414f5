// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// The DDL for a store model: every table first, then the indexes the model asks for, then the
// foreign keys, so that tables may refer to each other in any order.
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Annotations;
using System.Linq;
using System.Text;

namespace MySql.Data.EntityFramework
{
    internal static class DdlBuilder
    {
        public static string CreateScript(StoreItemCollection items)
        {
            var sets = items.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets).ToList();
            var sb = new StringBuilder();
            foreach (var set in sets.OfType<EntitySet>())
            {
                var table = SqlGenerator.Q(SqlGenerator.TableName(set));
                var lines = set.ElementType.Properties.Select(Column).ToList();
                lines.Add("PRIMARY KEY (" + string.Join(", ", set.ElementType.KeyMembers.Select(k => SqlGenerator.Q(k.Name))) + ")");
                sb.Append("CREATE TABLE ").Append(table).Append(" (\n  ").Append(string.Join(",\n  ", lines)).Append("\n) ENGINE=InnoDB;\n");
                foreach (var index in Indexes(set.ElementType))
                {
                    sb.Append(index.Value.Unique ? "CREATE UNIQUE INDEX " : "CREATE INDEX ").Append(SqlGenerator.Q(Identifier(index.Key)))
                        .Append(" ON ").Append(table).Append(" (").Append(string.Join(", ", index.Value.Columns.OrderBy(c => c.Key).Select(c => SqlGenerator.Q(c.Value))))
                        .Append(");\n");
                }
            }
            foreach (var set in sets.OfType<AssociationSet>())
            {
                foreach (var constraint in set.ElementType.ReferentialConstraints)
                {
                    var principal = set.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                    var dependent = set.AssociationSetEnds[constraint.ToRole.Name].EntitySet;
                    sb.Append("ALTER TABLE ").Append(SqlGenerator.Q(SqlGenerator.TableName(dependent)))
                        .Append(" ADD CONSTRAINT ").Append(SqlGenerator.Q(Identifier("FK_" + set.Name)))
                        .Append(" FOREIGN KEY (").Append(string.Join(", ", constraint.ToProperties.Select(p => SqlGenerator.Q(p.Name))))
                        .Append(") REFERENCES ").Append(SqlGenerator.Q(SqlGenerator.TableName(principal)))
                        .Append(" (").Append(string.Join(", ", constraint.FromProperties.Select(p => SqlGenerator.Q(p.Name)))).Append(')');
                    if (((AssociationEndMember)constraint.FromRole).DeleteBehavior == OperationAction.Cascade)
                    {
                        sb.Append(" ON DELETE CASCADE");
                    }
                    sb.Append(";\n");
                }
            }
            return sb.ToString();
        }

        static string Column(EdmProperty p)
        {
            var sql = SqlGenerator.Q(p.Name) + " " + ColumnType(p.TypeUsage) + (p.Nullable ? " NULL" : " NOT NULL");
            if (p.StoreGeneratedPattern == StoreGeneratedPattern.Computed && p.TypeUsage.EdmType.Name.ToLowerInvariant() == "datetime")
            {
                // A computed date column holds the row's last change.
                var now = "CURRENT_TIMESTAMP(" + MySqlProviderManifest.Facet(p.TypeUsage, "Precision", 6) + ")";
                return sql + " DEFAULT " + now + " ON UPDATE " + now;
            }
            return p.StoreGeneratedPattern == StoreGeneratedPattern.Identity ? sql + " AUTO_INCREMENT" : sql;
        }

        static string ColumnType(TypeUsage type)
        {
            var name = type.EdmType.Name.ToLowerInvariant();
            switch (name)
            {
                case "bool":
                case "bit":
                    return "tinyint(1)";
                case "tinyint":
                    return "tinyint unsigned";
                case "decimal":
                    return "decimal(" + MySqlProviderManifest.Facet(type, "Precision", 18) + ", " + MySqlProviderManifest.Facet(type, "Scale", 2) + ")";
                case "datetime":
                case "time":
                    return name + "(" + MySqlProviderManifest.Facet(type, "Precision", 6) + ")";
                case "guid":
                    return "char(36)";
                case "char":
                case "varchar":
                case "binary":
                case "varbinary":
                    return name + "(" + MySqlProviderManifest.Facet(type, "MaxLength", 255) + ")";
                default:
                    return name;
            }
        }

        sealed class Index
        {
            public bool Unique;
            public readonly List<KeyValuePair<int, string>> Columns = new List<KeyValuePair<int, string>>();
        }

        // Indexes set on properties with IndexAnnotation (HasColumnAnnotation / [Index]), by name.
        static Dictionary<string, Index> Indexes(EntityType type)
        {
            var indexes = new Dictionary<string, Index>();
            foreach (var p in type.Properties)
            {
                var annotations = p.MetadataProperties.Where(m => m.Name.EndsWith(":" + IndexAnnotation.AnnotationName)).Select(m => m.Value).OfType<IndexAnnotation>();
                foreach (var attribute in annotations.SelectMany(a => a.Indexes))
                {
                    var name = attribute.Name ?? "IX_" + p.Name;
                    if (!indexes.TryGetValue(name, out var index))
                    {
                        indexes[name] = index = new Index();
                    }
                    index.Unique |= attribute.IsUniqueConfigured && attribute.IsUnique;
                    index.Columns.Add(new KeyValuePair<int, string>(attribute.Order, p.Name));
                }
            }
            return indexes;
        }

        // MariaDB names are at most 64 characters; longer ones keep their start and get a hash.
        static string Identifier(string name)
        {
            if (name.Length <= 64)
            {
                return name;
            }
            var hash = name.Aggregate(17, (h, c) => unchecked(h * 31 + c));
            return name.Substring(0, 55) + "_" + ((uint)hash).ToString("x8");
        }
    }
}
