/*
 * Outcome of a read: the bytes read back and the state; Program prints a null Data as empty.
 */
namespace ProtocalLibComomon
{
    public class PackageReadResult
    {
        public byte[] Data { get; set; }

        public PackageResult State { get; set; }
    }
}
