using System.Data.Entity;
using System.Linq;

namespace Raldalio.Data.Migrations
{
    /// <summary>
    /// Builds the schema from the model when the database is absent or has no tables, and builds it
    /// again (dropping the data) when the model no longer matches the one recorded in
    /// __MigrationHistory. A database whose tables were made without that record is left alone.
    /// </summary>
    public class ModelChangedInitializer : IDatabaseInitializer<RaldalioDevDB>
    {
        public void InitializeDatabase(RaldalioDevDB context)
        {
            var database = context.Database;
            if (database.Exists())
            {
                var tables = database.SqlQuery<long>(
                    "SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = DATABASE()").Single();

                // With no model recorded, CompatibleWithModel(false) answers true.
                if (tables > 0 && database.CompatibleWithModel(false))
                {
                    return;
                }
                database.Delete();
            }
            database.Create();
        }
    }
}
