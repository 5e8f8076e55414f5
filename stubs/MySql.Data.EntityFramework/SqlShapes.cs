// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// What the SQL generator knows about a row while it builds a statement: each field of EF's row or
// entity types is a SQL expression valid inside the SELECT being built.
using System.Collections.Generic;
using System.Linq;

namespace MySql.Data.EntityFramework
{
    internal abstract class Shape
    {
        // The scalar leaves, depth first, in the order of the type's members.
        public abstract IEnumerable<ColumnShape> Leaves();
    }

    internal sealed class ColumnShape : Shape
    {
        public readonly string Sql;

        // A plain `alias`.`column` reference: it turns NULL by itself when an outer join finds no row.
        public readonly bool IsColumn;

        public ColumnShape(string sql, bool isColumn)
        {
            Sql = sql;
            IsColumn = isColumn;
        }

        public override IEnumerable<ColumnShape> Leaves()
        {
            yield return this;
        }
    }

    internal sealed class RowShape : Shape
    {
        public readonly List<KeyValuePair<string, Shape>> Fields = new List<KeyValuePair<string, Shape>>();

        public RowShape Add(string name, Shape shape)
        {
            Fields.Add(new KeyValuePair<string, Shape>(name, shape));
            return this;
        }

        public Shape this[string name] => Fields.First(f => f.Key == name).Value;

        public override IEnumerable<ColumnShape> Leaves() => Fields.SelectMany(f => f.Value.Leaves());
    }

    // One SELECT under construction. Later operators fold into it while SQL allows (a filter adds to
    // WHERE, a projection only changes the shape); otherwise it is wrapped as a derived table.
    internal sealed class Select
    {
        public string From;
        public bool FromIsJoin;
        public readonly List<string> Aliases = new List<string>();
        public readonly List<string> Where = new List<string>();
        public List<string> GroupBy;
        public List<string> OrderBy;
        public string Limit;
        public string Offset;
        public bool Distinct;
        public Shape Shape;

        // A column that is NULL on no row of this SELECT (the key of the table every row comes from), or null.
        public string Marker;

        public bool Grouped => GroupBy != null;
        public bool Bounded => Limit != null || Offset != null;
    }
}
