// Replaces the MySQL EF6 provider (MySql.Data.EntityFramework), which NuGet here does not serve; written here.
// Writes MariaDB SQL from EF's command trees: queries, and inserts/updates/deletes.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace MySql.Data.EntityFramework
{
    internal sealed class SqlGenerator
    {
        // In INSERT/UPDATE/DELETE every constant is a parameter and columns are written unqualified.
        readonly bool _dml;
        int _aliases;
        readonly Dictionary<string, Shape> _scope = new Dictionary<string, Shape>();
        readonly List<DbParameter> _parameters = new List<DbParameter>();

        SqlGenerator(bool dml)
        {
            _dml = dml;
        }

        // The SQL for a tree, the parameters it needs (EF fills in the query's own parameters later) and
        // the CLR type of each column it returns, or null when it returns no rows.
        public static string Generate(DbCommandTree tree, out List<DbParameter> parameters, out Type[] columnTypes)
        {
            var g = new SqlGenerator(!(tree is DbQueryCommandTree));
            string sql;
            columnTypes = null;
            switch (tree)
            {
                case DbQueryCommandTree query:
                    sql = g.Query(query, out columnTypes);
                    break;
                case DbInsertCommandTree insert:
                    sql = g.Insert(insert, out columnTypes);
                    break;
                case DbUpdateCommandTree update:
                    sql = g.Update(update, out columnTypes);
                    break;
                case DbDeleteCommandTree delete:
                    sql = g.Delete(delete);
                    break;
                default:
                    throw new NotSupportedException("The MariaDB provider does not run " + tree.GetType().Name + " (stored procedures).");
            }
            foreach (var p in tree.Parameters)
            {
                g._parameters.Add(MySqlProviderServices.CreateParameter(p.Key, p.Value, null));
            }
            parameters = g._parameters;
            return sql;
        }

        internal static string Q(string name) => "`" + name.Replace("`", "``") + "`";

        internal static string TableName(EntitySetBase set) => (set as EntitySet)?.Table ?? set.Name;

        string NewAlias() => "t" + ++_aliases;

        static List<string> Names(int count) => Enumerable.Range(1, count).Select(i => "C" + i).ToList();

        // The CLR type of each scalar leaf of a row or entity type, in member order.
        internal static IEnumerable<Type> ClrTypes(TypeUsage type)
        {
            if (type.EdmType is PrimitiveType primitive)
            {
                return new[] { primitive.ClrEquivalentType };
            }
            return ((StructuralType)type.EdmType).Members.OfType<EdmProperty>().SelectMany(p => ClrTypes(p.TypeUsage));
        }

        static RowShape TableShape(EntityTypeBase type, string prefix)
        {
            var row = new RowShape();
            foreach (var p in type.Members.OfType<EdmProperty>())
            {
                row.Add(p.Name, new ColumnShape(prefix + Q(p.Name), true));
            }
            return row;
        }

        static Shape Rebuild(Shape shape, Func<ColumnShape, Shape> leaf)
        {
            if (shape is ColumnShape column)
            {
                return leaf(column);
            }
            var row = new RowShape();
            foreach (var f in ((RowShape)shape).Fields)
            {
                row.Add(f.Key, Rebuild(f.Value, leaf));
            }
            return row;
        }

        static Shape NullShape(TypeUsage type)
        {
            if (type.EdmType is PrimitiveType)
            {
                return new ColumnShape("NULL", false);
            }
            var row = new RowShape();
            foreach (var p in ((StructuralType)type.EdmType).Members.OfType<EdmProperty>())
            {
                row.Add(p.Name, NullShape(p.TypeUsage));
            }
            return row;
        }

        T Bind<T>(string name, Shape shape, Func<T> body)
        {
            _scope.TryGetValue(name, out var saved);
            _scope[name] = shape;
            try
            {
                return body();
            }
            finally
            {
                if (saved == null)
                {
                    _scope.Remove(name);
                }
                else
                {
                    _scope[name] = saved;
                }
            }
        }

        #region Queries

        string Query(DbQueryCommandTree tree, out Type[] columnTypes)
        {
            var select = Rel(tree.Query);
            var element = ((CollectionType)tree.Query.ResultType.EdmType).TypeUsage;
            columnTypes = ClrTypes(element).ToArray();
            var names = element.EdmType is RowType row && row.Properties.All(p => p.TypeUsage.EdmType is PrimitiveType)
                ? row.Properties.Select(p => p.Name).ToList()
                : Names(columnTypes.Length);
            return Render(select, null, names);
        }

        string Render(Select s, List<string> exprs, List<string> names)
        {
            exprs = exprs ?? s.Shape.Leaves().Select(c => c.Sql).ToList();
            var sb = new StringBuilder("SELECT ");
            if (s.Distinct)
            {
                sb.Append("DISTINCT ");
            }
            if (exprs.Count == 0)
            {
                sb.Append('1');
            }
            for (var i = 0; i < exprs.Count; i++)
            {
                sb.Append(i == 0 ? "" : ", ").Append(exprs[i]);
                if (names != null)
                {
                    sb.Append(" AS ").Append(Q(names[i]));
                }
            }
            if (s.From != null)
            {
                sb.Append(" FROM ").Append(s.From);
            }
            if (s.Where.Count > 0)
            {
                sb.Append(" WHERE ").Append(string.Join(" AND ", s.Where.Select(w => "(" + w + ")")));
            }
            if (s.GroupBy != null && s.GroupBy.Count > 0)
            {
                sb.Append(" GROUP BY ").Append(string.Join(", ", s.GroupBy));
            }
            if (s.OrderBy != null && s.OrderBy.Count > 0)
            {
                sb.Append(" ORDER BY ").Append(string.Join(", ", s.OrderBy));
            }
            if (s.Bounded)
            {
                sb.Append(" LIMIT ").Append(s.Limit ?? "18446744073709551615");
                if (s.Offset != null)
                {
                    sb.Append(" OFFSET ").Append(s.Offset);
                }
            }
            return sb.ToString();
        }

        // Makes s a derived table, so that any operator can follow.
        Select Wrap(Select s)
        {
            var names = Names(s.Shape.Leaves().Count());
            return Derived(Render(s, null, names), s.Shape, names);
        }

        // `(sql) AS alias`, whose columns, named names, are the leaves of shape in order.
        Select Derived(string sql, Shape shape, List<string> names)
        {
            var alias = NewAlias();
            var s = new Select { From = "(" + sql + ") AS " + Q(alias) };
            s.Aliases.Add(alias);
            var k = 0;
            s.Shape = Rebuild(shape, c => new ColumnShape(Q(alias) + "." + Q(names[k++]), true));
            return s;
        }

        // s as a subquery that selects expr alone.
        string Subquery(Select s, string expr) => "(" + Render(s, new List<string> { expr }, null) + ")";

        Select Rel(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var set = ((DbScanExpression)e).Target;
                    var alias = NewAlias();
                    var s = new Select { From = Q(TableName(set)) + " AS " + Q(alias), Shape = TableShape(set.ElementType, Q(alias) + "."), Marker = Q(alias) + "." + Q(set.ElementType.KeyMembers[0].Name) };
                    s.Aliases.Add(alias);
                    return s;
                }
                case DbExpressionKind.Filter:
                {
                    var f = (DbFilterExpression)e;
                    var s = Rel(f.Input.Expression);
                    if (s.Grouped || s.Bounded || s.Distinct)
                    {
                        s = Wrap(s);
                    }
                    s.Where.Add(Bind(f.Input.VariableName, s.Shape, () => Scalar(f.Predicate)));
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var p = (DbProjectExpression)e;
                    var s = Rel(p.Input.Expression);
                    if (s.Distinct)
                    {
                        s = Wrap(s);
                    }
                    s.Shape = Bind(p.Input.VariableName, s.Shape, () => ShapeOf(p.Projection));
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var so = (DbSortExpression)e;
                    var s = Rel(so.Input.Expression);
                    if (s.Bounded || s.Distinct)
                    {
                        s = Wrap(s);
                    }
                    s.OrderBy = Bind(so.Input.VariableName, s.Shape, () => SortKeys(so.SortOrder));
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var sk = (DbSkipExpression)e;
                    var s = Rel(sk.Input.Expression);
                    if (s.Bounded || s.Distinct)
                    {
                        s = Wrap(s);
                    }
                    s.OrderBy = Bind(sk.Input.VariableName, s.Shape, () => SortKeys(sk.SortOrder));
                    s.Offset = Scalar(sk.Count);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var l = (DbLimitExpression)e;
                    var s = Rel(l.Argument);
                    if (s.Limit != null)
                    {
                        s = Wrap(s);
                    }
                    s.Limit = Scalar(l.Limit);
                    return s;
                }
                case DbExpressionKind.Distinct:
                {
                    var s = Rel(((DbDistinctExpression)e).Argument);
                    if (s.Bounded)
                    {
                        s = Wrap(s);
                    }
                    s.OrderBy = null;
                    s.Distinct = true;
                    return s;
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                case DbExpressionKind.FullOuterJoin:
                    return Join((DbJoinExpression)e);
                case DbExpressionKind.CrossJoin:
                {
                    Select acc = null;
                    var shape = new RowShape();
                    foreach (var input in ((DbCrossJoinExpression)e).Inputs)
                    {
                        var r = Operand(Rel(input.Expression), false);
                        shape.Add(input.VariableName, r.Shape);
                        acc = acc == null ? r : Combine(acc, r, "CROSS JOIN", null, shape);
                    }
                    acc.Shape = shape;
                    return acc;
                }
                case DbExpressionKind.CrossApply:
                case DbExpressionKind.OuterApply:
                    return Apply((DbApplyExpression)e);
                case DbExpressionKind.UnionAll:
                    return SetOperation((DbBinaryExpression)e, "UNION ALL");
                case DbExpressionKind.Intersect:
                    return SetOperation((DbBinaryExpression)e, "INTERSECT");
                case DbExpressionKind.Except:
                    return SetOperation((DbBinaryExpression)e, "EXCEPT");
                case DbExpressionKind.NewInstance:
                    return Rows((DbNewInstanceExpression)e);
                default:
                    throw new NotSupportedException("The MariaDB provider cannot write a " + e.ExpressionKind + " expression as a row source.");
            }
        }

        List<string> SortKeys(IList<DbSortClause> keys)
        {
            // A constant key orders nothing, and a bare number would mean a column position.
            return keys.Select(k => new { Sql = Scalar(k.Expression), k.Ascending })
                .Where(k => !IsConstant(k.Sql))
                .Select(k => k.Sql + (k.Ascending ? " ASC" : " DESC"))
                .ToList();
        }

        static bool IsConstant(string sql) => sql == "NULL" || Regex.IsMatch(sql, @"^(-?[0-9.Ee+-]+|@\w+)$");

        Select GroupBy(DbGroupByExpression g)
        {
            var s = Rel(g.Input.Expression);
            if (s.Grouped || s.Bounded || s.Distinct)
            {
                s = Wrap(s);
            }
            s.OrderBy = null;
            var keys = Bind(g.Input.VariableName, s.Shape, () => g.Keys.Select(Scalar).ToList());
            var aggregates = Bind(g.Input.GroupVariableName, s.Shape, () => g.Aggregates.Select(Aggregate).ToList());
            var row = new RowShape();
            var properties = ((RowType)((CollectionType)g.ResultType.EdmType).TypeUsage.EdmType).Properties;
            for (var i = 0; i < properties.Count; i++)
            {
                row.Add(properties[i].Name, new ColumnShape(i < keys.Count ? keys[i] : aggregates[i - keys.Count], false));
            }
            // A bare number in GROUP BY would mean a column position.
            s.GroupBy = keys.Select(k => IsConstant(k) ? "(0 + " + k + ")" : k).ToList();
            s.Shape = row;
            return s;
        }

        string Aggregate(DbAggregate aggregate)
        {
            if (!(aggregate is DbFunctionAggregate a))
            {
                throw new NotSupportedException("The MariaDB provider cannot write a group aggregate.");
            }
            var arg = (a.Distinct ? "DISTINCT " : "") + string.Join(", ", a.Arguments.Select(Scalar));
            switch (a.Function.Name)
            {
                case "Count":
                case "BigCount":
                    return "COUNT(" + arg + ")";
                case "StDev":
                    return "STDDEV_SAMP(" + arg + ")";
                case "StDevP":
                    return "STDDEV_POP(" + arg + ")";
                case "Var":
                    return "VAR_SAMP(" + arg + ")";
                case "VarP":
                    return "VAR_POP(" + arg + ")";
                default:
                    return a.Function.Name.ToUpperInvariant() + "(" + arg + ")";
            }
        }

        // Prepares one side of a join. A nullable side (the right of a LEFT JOIN) may only be inlined when
        // its fields are plain columns; a computed field must become NULL with the row, so it is wrapped.
        Select Operand(Select s, bool nullable)
        {
            if (s.Grouped || s.Bounded || s.Distinct || nullable && s.Shape.Leaves().Any(c => !c.IsColumn))
            {
                return Wrap(s);
            }
            s.OrderBy = null;
            return s;
        }

        static Select Combine(Select l, Select r, string join, string on, Shape shape)
        {
            var s = new Select { FromIsJoin = true, Shape = shape, Marker = l.Marker };
            s.Aliases.AddRange(l.Aliases);
            s.Aliases.AddRange(r.Aliases);
            s.Where.AddRange(l.Where);
            var conditions = new List<string>();
            if (on != null)
            {
                conditions.Add(on);
            }
            // The right side's filter belongs in ON for an outer join, else it may stay in WHERE.
            (join.StartsWith("LEFT") ? conditions : s.Where).AddRange(r.Where);
            s.From = l.From + " " + join + " " + (r.FromIsJoin ? "(" + r.From + ")" : r.From);
            if (join != "CROSS JOIN")
            {
                s.From += " ON " + (conditions.Count == 0 ? "1 = 1" : string.Join(" AND ", conditions.Select(c => "(" + c + ")")));
            }
            return s;
        }

        Select Join(DbJoinExpression j)
        {
            if (j.ExpressionKind == DbExpressionKind.FullOuterJoin)
            {
                throw new NotSupportedException("MariaDB has no FULL OUTER JOIN.");
            }
            var leftJoin = j.ExpressionKind == DbExpressionKind.LeftOuterJoin;
            var l = Operand(Rel(j.Left.Expression), false);
            var r = Operand(Rel(j.Right.Expression), leftJoin);
            // MariaDB joins at most 61 tables in one SELECT (EF's spans of one-to-one links reach more):
            // a side then becomes a derived table, the right one first as it is the smaller nested join.
            while (l.Aliases.Count + r.Aliases.Count > 61)
            {
                if (r.Aliases.Count > 1)
                {
                    r = Wrap(r);
                }
                else
                {
                    l = Wrap(l);
                }
            }
            var shape = new RowShape().Add(j.Left.VariableName, l.Shape).Add(j.Right.VariableName, r.Shape);
            var on = Bind(j.Left.VariableName, l.Shape, () => Bind(j.Right.VariableName, r.Shape, () => Scalar(j.JoinCondition)));
            return Combine(l, r, leftJoin ? "LEFT OUTER JOIN" : "INNER JOIN", on, shape);
        }

        // MariaDB has no LATERAL join, so an APPLY becomes a plain join when its right side doesn't refer
        // to the left, or refers to it only in its filter; a right side of at most one row becomes one
        // scalar subquery per field.
        Select Apply(DbApplyExpression a)
        {
            var outer = a.ExpressionKind == DbExpressionKind.OuterApply;
            var input = Rel(a.Input.Expression);
            var single = input.Limit == "1" && input.Offset == null;
            var l = Operand(input, false);
            var shape = new RowShape().Add(a.Input.VariableName, l.Shape);
            // A right side that no longer refers to the left joins it on nothing.
            Select JoinOnNothing(Select right)
            {
                right = Operand(right, outer);
                shape.Add(a.Apply.VariableName, right.Shape);
                return Combine(l, right, outer ? "LEFT OUTER JOIN" : "CROSS JOIN", null, shape);
            }
            if (single)
            {
                // A left side of at most one row: the right side reads its fields as scalar subqueries,
                // so it no longer refers to the left and the APPLY is a plain join.
                var row = Rebuild(l.Shape, c => new ColumnShape(Subquery(l, c.Sql), false));
                return JoinOnNothing(Bind(a.Input.VariableName, row, () => Rel(a.Apply.Expression)));
            }
            var r = Bind(a.Input.VariableName, l.Shape, () => Rel(a.Apply.Expression));
            bool Refers(string sql) => l.Aliases.Any(x => sql.Contains(Q(x) + "."));
            if (!Refers(Render(r, null, null)))
            {
                return JoinOnNothing(r);
            }
            if (!r.Grouped && !r.Bounded && !r.Distinct && !Refers(r.From) && (!outer || r.Marker != null || r.Shape.Leaves().All(c => c.IsColumn)))
            {
                // On the outer side a computed field must turn NULL when no row joins, as a column does.
                if (outer && r.Marker != null)
                {
                    r.Shape = Rebuild(r.Shape, c => c.IsColumn ? c : new ColumnShape("CASE WHEN " + r.Marker + " IS NULL THEN NULL ELSE " + c.Sql + " END", false));
                }
                r.OrderBy = null;
                shape.Add(a.Apply.VariableName, r.Shape);
                return Combine(l, r, outer ? "LEFT OUTER JOIN" : "INNER JOIN", null, shape);
            }
            var aggregate = r.Grouped && r.GroupBy.Count == 0;
            if (aggregate || r.Limit == "1" && r.Offset == null)
            {
                shape.Add(a.Apply.VariableName, Rebuild(r.Shape, c => new ColumnShape(Subquery(r, c.Sql), false)));
                if (!outer && !aggregate)
                {
                    l.Where.Add("EXISTS " + Subquery(r, "1"));
                }
                l.Shape = shape;
                return l;
            }
            // A left side of at most one row (First) is read again, under new aliases, in one scalar subquery
            // per field, so the right side no longer refers to it and joins it on nothing.
            if (a.Input.Expression is DbLimitExpression limit && limit.Limit is DbConstantExpression one && Convert.ToInt64(one.Value) == 1)
            {
                var again = Rel(a.Input.Expression);
                var fields = Rebuild(again.Shape, c => new ColumnShape(Subquery(again, c.Sql), false));
                return JoinOnNothing(Bind(a.Input.VariableName, fields, () => Rel(a.Apply.Expression)));
            }
            if (a.Apply.Expression.ExpressionKind == DbExpressionKind.UnionAll)
            {
                return ApplyUnion(a, outer);
            }
            throw new NotSupportedException("MariaDB has no LATERAL join: a correlated APPLY that yields several rows cannot be written.");
        }

        // EF applies a UNION ALL of correlated branches when it includes two collections side by side.
        // A APPLY (B1 UNION ALL B2) is (A CROSS APPLY B1) UNION ALL (A CROSS APPLY B2), plus, for OUTER APPLY,
        // the rows of A for which no branch has a row, with NULLs on the right.
        Select ApplyUnion(DbApplyExpression a, bool outer)
        {
            var branches = new List<DbExpression>();
            void Flatten(DbExpression e)
            {
                if (e.ExpressionKind == DbExpressionKind.UnionAll)
                {
                    Flatten(((DbBinaryExpression)e).Left);
                    Flatten(((DbBinaryExpression)e).Right);
                }
                else
                {
                    branches.Add(e);
                }
            }
            Flatten(a.Apply.Expression);
            var parts = branches.Select(b => Rel(a.Input.CrossApply(b.BindAs(a.Apply.VariableName)))).ToList();
            if (outer)
            {
                var none = Operand(Rel(a.Input.Expression), false);
                Bind(a.Input.VariableName, none.Shape, () =>
                {
                    foreach (var b in branches)
                    {
                        none.Where.Add("NOT EXISTS " + Subquery(Rel(b), "1"));
                    }
                    return 0;
                });
                none.Shape = new RowShape().Add(a.Input.VariableName, none.Shape)
                    .Add(a.Apply.VariableName, NullShape(((CollectionType)a.Apply.Expression.ResultType.EdmType).TypeUsage));
                parts.Add(none);
            }
            return SetOf(parts, "UNION ALL");
        }

        Select SetOperation(DbBinaryExpression b, string op)
        {
            return SetOf(new List<Select> { Rel(b.Left), Rel(b.Right) }, op);
        }

        Select SetOf(List<Select> parts, string op)
        {
            var names = Names(parts[0].Shape.Leaves().Count());
            return Derived("(" + string.Join(") " + op + " (", parts.Select(p => Render(p, null, names))) + ")", parts[0].Shape, names);
        }

        // A collection written out in the tree, e.g. the single row EF selects a scalar result from.
        Select Rows(DbNewInstanceExpression n)
        {
            var element = ((CollectionType)n.ResultType.EdmType).TypeUsage;
            var rows = new List<string>();
            Shape first = null;
            foreach (var arg in n.Arguments)
            {
                var shape = ShapeOf(arg);
                first = first ?? shape;
                var leaves = shape.Leaves().ToList();
                rows.Add("SELECT " + string.Join(", ", leaves.Select((c, i) => c.Sql + " AS " + Q("C" + (i + 1)))));
            }
            if (rows.Count == 0)
            {
                first = NullShape(element);
                var count = first.Leaves().Count();
                rows.Add("SELECT " + string.Join(", ", Names(count).Select(c => "NULL AS " + Q(c))) + " FROM DUAL WHERE 1 = 0");
            }
            return Derived(string.Join(" UNION ALL ", rows), first, Names(first.Leaves().Count()));
        }

        #endregion

        #region Scalars

        Shape ShapeOf(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.VariableReference:
                {
                    var name = ((DbVariableReferenceExpression)e).VariableName;
                    if (!_scope.TryGetValue(name, out var shape))
                    {
                        throw new InvalidOperationException("The command tree refers to an unknown variable " + name + ".");
                    }
                    return shape;
                }
                case DbExpressionKind.Property:
                {
                    var p = (DbPropertyExpression)e;
                    if (ShapeOf(p.Instance) is RowShape row)
                    {
                        return row[p.Property.Name];
                    }
                    throw new NotSupportedException("The MariaDB provider cannot read property " + p.Property.Name + " of a scalar.");
                }
                case DbExpressionKind.NewInstance when !(e.ResultType.EdmType is CollectionType):
                {
                    var n = (DbNewInstanceExpression)e;
                    var members = ((StructuralType)e.ResultType.EdmType).Members.OfType<EdmProperty>().ToList();
                    var row = new RowShape();
                    for (var i = 0; i < members.Count; i++)
                    {
                        row.Add(members[i].Name, ShapeOf(n.Arguments[i]));
                    }
                    return row;
                }
                case DbExpressionKind.Null when e.ResultType.EdmType is StructuralType:
                    return NullShape(e.ResultType);
                default:
                    return new ColumnShape(Scalar(e), false);
            }
        }

        string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant(((DbConstantExpression)e).Value, e.ResultType);
                case DbExpressionKind.Null:
                    return "NULL";
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.VariableReference:
                case DbExpressionKind.Property:
                    if (ShapeOf(e) is ColumnShape column)
                    {
                        return column.Sql;
                    }
                    throw new NotSupportedException("The MariaDB provider needs a scalar where the tree has a row.");
                case DbExpressionKind.Equals:
                    return Binary(e, " = ");
                case DbExpressionKind.NotEquals:
                    return Binary(e, " <> ");
                case DbExpressionKind.LessThan:
                    return Binary(e, " < ");
                case DbExpressionKind.LessThanOrEquals:
                    return Binary(e, " <= ");
                case DbExpressionKind.GreaterThan:
                    return Binary(e, " > ");
                case DbExpressionKind.GreaterThanOrEquals:
                    return Binary(e, " >= ");
                case DbExpressionKind.And:
                    return Binary(e, " AND ");
                case DbExpressionKind.Or:
                    return Binary(e, " OR ");
                case DbExpressionKind.Not:
                    return "NOT (" + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                {
                    var leaves = ShapeOf(((DbIsNullExpression)e).Argument).Leaves().Select(c => c.Sql + " IS NULL");
                    return "(" + string.Join(" AND ", leaves) + ")";
                }
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    var sql = "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern);
                    if (like.Escape is DbConstantExpression escape && escape.Value is string text)
                    {
                        sql += " ESCAPE '" + text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    else if (like.Escape.ExpressionKind != DbExpressionKind.Null)
                    {
                        sql += " ESCAPE " + Scalar(like.Escape);
                    }
                    return sql + ")";
                }
                case DbExpressionKind.In:
                {
                    var @in = (DbInExpression)e;
                    return @in.List.Count == 0 ? "0" : "(" + Scalar(@in.Item) + " IN (" + string.Join(", ", @in.List.Select(Scalar)) + "))";
                }
                case DbExpressionKind.Plus:
                    return Arithmetic(e, " + ");
                case DbExpressionKind.Minus:
                    return Arithmetic(e, " - ");
                case DbExpressionKind.Multiply:
                    return Arithmetic(e, " * ");
                case DbExpressionKind.Divide:
                    return Arithmetic(e, IsIntegral(e.ResultType) ? " DIV " : " / ");
                case DbExpressionKind.Modulo:
                    return Arithmetic(e, " % ");
                case DbExpressionKind.UnaryMinus:
                    return "(-" + Scalar(((DbArithmeticExpression)e).Arguments[0]) + ")";
                case DbExpressionKind.Case:
                {
                    var c = (DbCaseExpression)e;
                    var sb = new StringBuilder("CASE");
                    for (var i = 0; i < c.When.Count; i++)
                    {
                        sb.Append(" WHEN ").Append(Scalar(c.When[i])).Append(" THEN ").Append(Scalar(c.Then[i]));
                    }
                    return sb.Append(" ELSE ").Append(Scalar(c.Else)).Append(" END").ToString();
                }
                case DbExpressionKind.Cast:
                    return Cast((DbCastExpression)e);
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                case DbExpressionKind.Element:
                {
                    var s = Rel(((DbElementExpression)e).Argument);
                    var leaves = s.Shape.Leaves().ToList();
                    if (leaves.Count != 1)
                    {
                        throw new NotSupportedException("The MariaDB provider cannot write a scalar subquery of " + leaves.Count + " columns.");
                    }
                    return Subquery(s, leaves[0].Sql);
                }
                case DbExpressionKind.IsEmpty:
                    return "NOT EXISTS " + Subquery(Rel(((DbIsEmptyExpression)e).Argument), "1");
                case DbExpressionKind.Any:
                case DbExpressionKind.All:
                {
                    var q = (DbQuantifierExpression)e;
                    var all = e.ExpressionKind == DbExpressionKind.All;
                    var s = Rel(q.Input.Expression);
                    if (s.Grouped || s.Bounded || s.Distinct)
                    {
                        s = Wrap(s);
                    }
                    var predicate = Bind(q.Input.VariableName, s.Shape, () => Scalar(q.Predicate));
                    s.Where.Add(all ? "NOT (" + predicate + ") OR (" + predicate + ") IS NULL" : predicate);
                    return (all ? "NOT EXISTS " : "EXISTS ") + Subquery(s, "1");
                }
                default:
                    throw new NotSupportedException("The MariaDB provider cannot write a " + e.ExpressionKind + " expression.");
            }
        }

        string Binary(DbExpression e, string op)
        {
            var b = (DbBinaryExpression)e;
            return "(" + Scalar(b.Left) + op + Scalar(b.Right) + ")";
        }

        string Arithmetic(DbExpression e, string op)
        {
            return "(" + string.Join(op, ((DbArithmeticExpression)e).Arguments.Select(Scalar)) + ")";
        }

        static PrimitiveTypeKind? Kind(TypeUsage type) => (type.EdmType as PrimitiveType)?.PrimitiveTypeKind;

        static bool IsIntegral(TypeUsage type)
        {
            var kind = Kind(type);
            return kind == PrimitiveTypeKind.Byte || kind == PrimitiveTypeKind.SByte || kind == PrimitiveTypeKind.Int16
                   || kind == PrimitiveTypeKind.Int32 || kind == PrimitiveTypeKind.Int64;
        }

        string Constant(object value, TypeUsage type)
        {
            if (!_dml)
            {
                // Numbers and booleans are written out: they can carry nothing but digits.
                switch (value)
                {
                    case bool b:
                        return b ? "1" : "0";
                    case byte _:
                    case sbyte _:
                    case short _:
                    case int _:
                    case long _:
                    case decimal _:
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    case double d when !double.IsNaN(d) && !double.IsInfinity(d):
                        return d.ToString("R", CultureInfo.InvariantCulture);
                    case float f when !float.IsNaN(f) && !float.IsInfinity(f):
                        return f.ToString("R", CultureInfo.InvariantCulture);
                }
            }
            var name = "gp" + _parameters.Count;
            _parameters.Add(MySqlProviderServices.CreateParameter(name, type, value));
            return "@" + name;
        }

        string Cast(DbCastExpression c)
        {
            if (c.Argument.ExpressionKind == DbExpressionKind.Null)
            {
                return "NULL";
            }
            var x = Scalar(c.Argument);
            var to = Kind(c.ResultType);
            var from = Kind(c.Argument.ResultType);
            if (to == null || to == from && to != PrimitiveTypeKind.Decimal)
            {
                return x;
            }
            switch (to.Value)
            {
                case PrimitiveTypeKind.Boolean:
                    return "(" + x + " <> 0)";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16:
                case PrimitiveTypeKind.Int32:
                case PrimitiveTypeKind.Int64:
                    // C# and EF truncate; a plain CAST in MariaDB rounds.
                    return from == PrimitiveTypeKind.Decimal || from == PrimitiveTypeKind.Double || from == PrimitiveTypeKind.Single
                        ? "CAST(TRUNCATE(" + x + ", 0) AS SIGNED)"
                        : "CAST(" + x + " AS SIGNED)";
                case PrimitiveTypeKind.Decimal:
                    return "CAST(" + x + " AS DECIMAL(" + MySqlProviderManifest.Facet(c.ResultType, "Precision", 38) + ", "
                           + MySqlProviderManifest.Facet(c.ResultType, "Scale", 10) + "))";
                case PrimitiveTypeKind.Double:
                    return "CAST(" + x + " AS DOUBLE)";
                case PrimitiveTypeKind.Single:
                    return "CAST(" + x + " AS FLOAT)";
                case PrimitiveTypeKind.String:
                    return "CAST(" + x + " AS CHAR)";
                case PrimitiveTypeKind.DateTime:
                    return "CAST(" + x + " AS DATETIME(6))";
                case PrimitiveTypeKind.Time:
                    return "CAST(" + x + " AS TIME(6))";
                case PrimitiveTypeKind.Guid:
                    return "CAST(" + x + " AS CHAR(36))";
                case PrimitiveTypeKind.Binary:
                    return "CAST(" + x + " AS BINARY)";
                default:
                    return x;
            }
        }

        static string EscapeLike(string x) => "REPLACE(REPLACE(REPLACE(" + x + ", '~', '~~'), '%', '~%'), '_', '~_')";

        static string DiffAt(string unit, string format, List<string> a)
        {
            // EF counts the unit boundaries crossed, not whole units elapsed, so both ends are cut
            // down to the unit first.
            return "TIMESTAMPDIFF(" + unit + ", DATE_FORMAT(" + a[0] + ", '" + format + "'), DATE_FORMAT(" + a[1] + ", '" + format + "'))";
        }

        // SQL Server's DATEDIFF (SqlFunctions.DateDiff), for the date parts the Edm Diff* functions have.
        static string DateDiff(DbExpression datePart, List<string> a)
        {
            var dates = new List<string> { a[1], a[2] };
            switch (((datePart as DbConstantExpression)?.Value as string)?.ToLowerInvariant())
            {
                case "year": return "(YEAR(" + a[2] + ") - YEAR(" + a[1] + "))";
                case "month": return "((YEAR(" + a[2] + ") - YEAR(" + a[1] + ")) * 12 + MONTH(" + a[2] + ") - MONTH(" + a[1] + "))";
                case "day": return "DATEDIFF(" + a[2] + ", " + a[1] + ")";
                case "hour": return DiffAt("HOUR", "%Y-%m-%d %H:00:00", dates);
                case "minute": return DiffAt("MINUTE", "%Y-%m-%d %H:%i:00", dates);
                case "second": return DiffAt("SECOND", "%Y-%m-%d %H:%i:%s", dates);
                default: throw new NotSupportedException("The MariaDB provider translates DATEDIFF only for a constant year, month, day, hour, minute or second.");
            }
        }

        string Function(DbFunctionExpression f)
        {
            var fn = f.Function;
            var a = f.Arguments.Select(Scalar).ToList();
            var args = string.Join(", ", a);
            if (fn.NamespaceName == "SqlServer" && fn.Name == "DATEDIFF")
            {
                return DateDiff(f.Arguments[0], a);
            }
            if (fn.NamespaceName != "Edm")
            {
                var name = string.IsNullOrEmpty(fn.StoreFunctionNameAttribute) ? fn.Name : fn.StoreFunctionNameAttribute;
                return fn.NiladicFunctionAttribute ? name : name + "(" + args + ")";
            }
            switch (fn.Name)
            {
                case "Concat": return "CONCAT(" + args + ")";
                case "Contains": return "(LOCATE(" + a[1] + ", " + a[0] + ") > 0)";
                case "StartsWith": return "(" + a[0] + " LIKE CONCAT(" + EscapeLike(a[1]) + ", '%') ESCAPE '~')";
                case "EndsWith": return "(" + a[0] + " LIKE CONCAT('%', " + EscapeLike(a[1]) + ") ESCAPE '~')";
                case "IndexOf": return "LOCATE(" + args + ")";
                case "Left": return "LEFT(" + args + ")";
                case "Right": return "RIGHT(" + args + ")";
                case "Length": return "CHAR_LENGTH(" + args + ")";
                case "LTrim": return "LTRIM(" + args + ")";
                case "RTrim": return "RTRIM(" + args + ")";
                case "Trim": return "TRIM(" + args + ")";
                case "Replace": return "REPLACE(" + args + ")";
                case "Reverse": return "REVERSE(" + args + ")";
                case "Substring": return "SUBSTRING(" + args + ")";
                case "ToLower": return "LOWER(" + args + ")";
                case "ToUpper": return "UPPER(" + args + ")";
                case "Year": return "YEAR(" + args + ")";
                case "Month": return "MONTH(" + args + ")";
                case "Day": return "DAYOFMONTH(" + args + ")";
                case "DayOfYear": return "DAYOFYEAR(" + args + ")";
                case "Hour": return "HOUR(" + args + ")";
                case "Minute": return "MINUTE(" + args + ")";
                case "Second": return "SECOND(" + args + ")";
                case "Millisecond": return "(MICROSECOND(" + args + ") DIV 1000)";
                case "CurrentDateTime": return "NOW(6)";
                case "CurrentUtcDateTime": return "UTC_TIMESTAMP(6)";
                case "TruncateTime": return "CAST(DATE(" + args + ") AS DATETIME)";
                case "CreateDateTime":
                    return "(MAKEDATE(" + a[0] + ", 1) + INTERVAL (" + a[1] + " - 1) MONTH + INTERVAL (" + a[2] + " - 1) DAY + INTERVAL " + a[3]
                           + " HOUR + INTERVAL " + a[4] + " MINUTE + INTERVAL (" + a[5] + " * 1000000) MICROSECOND)";
                case "CreateTime": return "MAKETIME(" + args + ")";
                case "AddYears": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " YEAR)";
                case "AddMonths": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " MONTH)";
                case "AddDays": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " DAY)";
                case "AddHours": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " HOUR)";
                case "AddMinutes": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " MINUTE)";
                case "AddSeconds": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " SECOND)";
                case "AddMilliseconds": return "DATE_ADD(" + a[0] + ", INTERVAL (" + a[1] + " * 1000) MICROSECOND)";
                case "AddMicroseconds": return "DATE_ADD(" + a[0] + ", INTERVAL " + a[1] + " MICROSECOND)";
                case "AddNanoseconds": return "DATE_ADD(" + a[0] + ", INTERVAL (" + a[1] + " DIV 1000) MICROSECOND)";
                case "DiffYears": return "(YEAR(" + a[1] + ") - YEAR(" + a[0] + "))";
                case "DiffMonths": return "((YEAR(" + a[1] + ") - YEAR(" + a[0] + ")) * 12 + MONTH(" + a[1] + ") - MONTH(" + a[0] + "))";
                case "DiffDays": return "DATEDIFF(" + a[1] + ", " + a[0] + ")";
                case "DiffHours": return DiffAt("HOUR", "%Y-%m-%d %H:00:00", a);
                case "DiffMinutes": return DiffAt("MINUTE", "%Y-%m-%d %H:%i:00", a);
                case "DiffSeconds": return DiffAt("SECOND", "%Y-%m-%d %H:%i:%s", a);
                case "DiffMilliseconds": return "(TIMESTAMPDIFF(MICROSECOND, " + args + ") DIV 1000)";
                case "DiffMicroseconds": return "TIMESTAMPDIFF(MICROSECOND, " + args + ")";
                case "DiffNanoseconds": return "(TIMESTAMPDIFF(MICROSECOND, " + args + ") * 1000)";
                case "Abs": return "ABS(" + args + ")";
                case "Ceiling": return "CEILING(" + args + ")";
                case "Floor": return "FLOOR(" + args + ")";
                case "Round": return "ROUND(" + args + ")";
                case "Truncate": return "TRUNCATE(" + args + ")";
                case "Power": return "POWER(" + args + ")";
                // MariaDB's bit operators work on unsigned 64-bit values; the cast gives the sign back.
                case "BitwiseAnd": return "CAST((" + a[0] + " & " + a[1] + ") AS SIGNED)";
                case "BitwiseOr": return "CAST((" + a[0] + " | " + a[1] + ") AS SIGNED)";
                case "BitwiseXor": return "CAST((" + a[0] + " ^ " + a[1] + ") AS SIGNED)";
                case "BitwiseNot": return "CAST(~" + a[0] + " AS SIGNED)";
                case "NewGuid": return "UUID()";
                default:
                    throw new NotSupportedException("The MariaDB provider has no translation for Edm." + fn.Name + ".");
            }
        }

        #endregion

        #region Inserts, updates, deletes

        EntitySetBase Target(DbModificationCommandTree tree)
        {
            var table = ((DbScanExpression)tree.Target.Expression).Target;
            _scope[tree.Target.VariableName] = TableShape(table.ElementType, "");
            return table;
        }

        string Insert(DbInsertCommandTree tree, out Type[] columnTypes)
        {
            var table = Target(tree);
            var values = new Dictionary<string, string>();
            foreach (DbSetClause c in tree.SetClauses)
            {
                values[((DbPropertyExpression)c.Property).Property.Name] = Scalar(c.Value);
            }
            var sql = "INSERT INTO " + Q(TableName(table)) + " (" + string.Join(", ", values.Keys.Select(Q)) + ") VALUES ("
                      + string.Join(", ", values.Values) + ")";
            columnTypes = null;
            if (tree.Returning == null)
            {
                return sql;
            }
            var where = new List<string> { "row_count() > 0" };
            foreach (var key in table.ElementType.KeyMembers.OfType<EdmProperty>())
            {
                if (values.TryGetValue(key.Name, out var value))
                {
                    where.Add(Q(key.Name) + " = " + value);
                }
                else if (key.StoreGeneratedPattern == StoreGeneratedPattern.Identity)
                {
                    where.Add(Q(key.Name) + " = LAST_INSERT_ID()");
                }
                else
                {
                    throw new NotSupportedException("The MariaDB provider can only read back a row whose key is given or AUTO_INCREMENT.");
                }
            }
            return sql + ";\n" + Returning(tree.Returning, table, where, out columnTypes);
        }

        string Update(DbUpdateCommandTree tree, out Type[] columnTypes)
        {
            var table = Target(tree);
            var sets = tree.SetClauses.Cast<DbSetClause>()
                .Select(c => Q(((DbPropertyExpression)c.Property).Property.Name) + " = " + Scalar(c.Value)).ToList();
            if (sets.Count == 0)
            {
                // Nothing to change, but EF still wants to know the row is there.
                var key = Q(table.ElementType.KeyMembers[0].Name);
                sets.Add(key + " = " + key);
            }
            var sql = "UPDATE " + Q(TableName(table)) + " SET " + string.Join(", ", sets) + " WHERE " + Scalar(tree.Predicate);
            columnTypes = null;
            if (tree.Returning == null)
            {
                return sql;
            }
            var where = new List<string> { "row_count() > 0" };
            var keys = table.ElementType.KeyMembers.Select(k => k.Name).ToList();
            foreach (var eq in Conjuncts(tree.Predicate).OfType<DbComparisonExpression>().Where(c => c.ExpressionKind == DbExpressionKind.Equals))
            {
                if (eq.Left is DbPropertyExpression p && keys.Contains(p.Property.Name))
                {
                    where.Add(Q(p.Property.Name) + " = " + Scalar(eq.Right));
                }
            }
            return sql + ";\n" + Returning(tree.Returning, table, where, out columnTypes);
        }

        static IEnumerable<DbExpression> Conjuncts(DbExpression e)
        {
            return e is DbAndExpression and ? Conjuncts(and.Left).Concat(Conjuncts(and.Right)) : new[] { e };
        }

        string Returning(DbExpression returning, EntitySetBase table, List<string> where, out Type[] columnTypes)
        {
            columnTypes = ClrTypes(returning.ResultType).ToArray();
            var names = ((RowType)returning.ResultType.EdmType).Properties.Select(p => p.Name).ToList();
            var exprs = ShapeOf(returning).Leaves().Select(c => c.Sql).ToList();
            return "SELECT " + string.Join(", ", exprs.Select((x, i) => x + " AS " + Q(names[i]))) + " FROM " + Q(TableName(table))
                   + " WHERE " + string.Join(" AND ", where);
        }

        string Delete(DbDeleteCommandTree tree)
        {
            var table = Target(tree);
            return "DELETE FROM " + Q(TableName(table)) + " WHERE " + Scalar(tree.Predicate);
        }

        #endregion
    }
}
