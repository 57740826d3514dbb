/*
 * Deflate strategy choice, with Default as zero.
 */
namespace Ionic.Zlib
{
    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }
}
