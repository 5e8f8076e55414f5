namespace Raldalio.Entity.Entity
{
    public class FunderEntity
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
