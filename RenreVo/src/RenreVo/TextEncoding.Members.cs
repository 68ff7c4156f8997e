/*
 * Maps the handheld's character encodings to Windows code pages.
 */
namespace RenreVo
{
    public sealed partial class TextEncoding
    {
        /// <summary>The Central European encodings, by their Windows code pages.</summary>
        static public uint CharEncodingISO8859_2 { get { return 28592; } }
        /// <summary>
        /// Each property always returns the same fixed code page number.
        /// </summary>
        static public uint CharEncodingCP1250 { get { return 1250; } }
        static public uint CharEncodingMacXLat2 { get { return 10029; } }

        /// <summary>The Windows code page of a handheld encoding number.</summary>
        private static uint GetCodePage(int palmEncoding)
        {
            // Any handheld number without a case here, including a negative one, falls to the
            // default and gets 1252, the same code page as number 3.
            switch (palmEncoding)
            {
                case 3: return 1252;
                case 5: return 932;
                case 25: return 51932;
                case 34: return 1253;
                case 38: return 1251;
                case 39: return 28595;
                // Numbers 40 and 41 share one code page, as do 72 and 73, so a code page does not
                // lead back to a single handheld number.
                case 40: return 20866;
                case 41: return 20866;
                case 44: return 10007;
                case 45: return 10017;
                case 47: return 28599;
                case 58: return 936;
                case 59: return 52936;
                case 60: return 950;
                case 67: return 51949;
                case 70: return 38598;
                case 71: return 28598;
                case 72: return 1255;
                case 73: return 1255;
                // Numbers 60, 79, 80 and 81 all give 950, and 58, 82 and 83 all give 936.
                case 79: return 950;
                case 80: return 950;
                case 81: return 950;
                case 82: return 936;
                case 83: return 936;
                default: return 1252;
            }
        }
    }
}
