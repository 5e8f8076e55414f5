/*
 * Upload payload pairing file name, path and raw bytes with a category; unlike on Document,
 * Category here is not nullable.
 */
using Raldalio.Shared.Enums.General;

namespace Raldalio.Entity.Items
{
    public class UploadDocument
    {
        public int Id { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public byte[] FileData { get; set; }

        public FileCategory Category { get; set; }
    }
}
