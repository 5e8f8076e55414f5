using Raldalio.Data;

namespace Raldalio.Tests
{
    /// <summary>
    /// The tests' own database (raldalio_test in the tests' App.config), dropped once per run so the first
    /// context builds the schema from the model.
    /// </summary>
    public static class TestDatabase
    {
        private static bool _dropped;

        public static RaldalioDevDB Create()
        {
            lock (typeof(TestDatabase))
            {
                if (!_dropped)
                {
                    using (var db = DbContextFactory.Create())
                        db.Database.Delete();
                    _dropped = true;
                }
            }
            return DbContextFactory.Create();
        }
    }
}
