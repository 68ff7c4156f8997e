/*
 * Nests an enum of two default encodings, numbered -1 and -2.
 */
namespace RenreVo 
{
    public sealed class TextEncoding 
    {
        public enum Default 
        {
            Windows = -1,
            Palm    = -2,
        };
    }
}
