using Raldalio.Shared.Enums.General;

namespace Raldalio.Data
{
    /// <summary>
    /// Hands out contexts on the connection string named "RaldalioDevDB" in the running program's
    /// config, and keeps the environment the program was told it runs in.
    /// </summary>
    public static class DbContextFactory
    {
        private static DevelopmentEnvironment _environment;

        public static RaldalioDevDB Create()
        {
            return new RaldalioDevDB("name=RaldalioDevDB");
        }

        public static void SetEnvironment(DevelopmentEnvironment developmentEnvironment)
        {
            _environment = developmentEnvironment;
        }

        public static DevelopmentEnvironment GetEnvironment()
        {
            return _environment;
        }
    }
}
