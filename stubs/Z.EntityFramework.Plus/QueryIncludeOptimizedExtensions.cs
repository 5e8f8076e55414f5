// Stands in for the Z.EntityFramework.Plus.EF6 package, which NuGet here does not serve. The code uses only its
// IncludeOptimized, which loads the related rows a path names; here it hands the path on to EF's own Include.
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Z.EntityFramework.Plus
{
    public static class QueryIncludeOptimizedExtensions
    {
        public static IQueryable<T> IncludeOptimized<T, TChild>(this IQueryable<T> query, Expression<Func<T, TChild>> path) where T : class
        {
            return query.Include(path);
        }
    }
}
