/*
 * Names the encodings as static properties, each returning GetCodePage called with its own fixed
 * small integer. Nothing is cached, so every read of a property calls GetCodePage again. Default
 * holds negative values that stand for a default choice rather than a fixed encoding;
 * LBHotSyncSettings casts Default.Palm to int to set its starting encoding. Because the properties
 * return uint, their results can never equal these negative values when both are compared as ints.
 */
using System.Runtime.CompilerServices;
using RenreVo;

namespace RenreVo
{
    public sealed partial class TextEncoding
    {
        /// <summary>
        /// Windows is -1 and Palm is -2; both values are negative on purpose, so code that takes
        /// them as an int can tell them apart from the non-negative results of the properties
        /// below.
        /// </summary>
        public enum Default
        {
            Windows = -1,
            Palm = -2
        };
        /// <summary>
        /// Each property passes only its own argument to GetCodePage, so changing one argument
        /// affects only that property and the properties keep no shared state.
        /// </summary>
        static public uint CharEncodingPalmLatin		{ get { return GetCodePage( 3 ); } }
        static public uint CharEncodingPalmSJIS			{ get { return GetCodePage( 5 ); } }
        static public uint CharEncodingEucJp				{ get { return GetCodePage( 25 ); } }
        static public uint CharEncodingCP1251			{ get { return GetCodePage( 38 ); } }
        static public uint CharEncodingISO8859_5			{ get { return GetCodePage( 39 ); } }
        static public uint CharEncodingMacCyr			{ get { return GetCodePage( 44 ); } }
        static public uint CharEncodingKoi8R				{ get { return GetCodePage( 40 ); } }
        static public uint CharEncodingKoi8				{ get { return GetCodePage( 41 ); } }
        static public uint CharEncodingMacUkraine		{ get { return GetCodePage( 45 ); } }
        static public uint CharEncodingGB2312			{ get { return GetCodePage( 58 ); } }
        static public uint CharEncodingHZ				{ get { return GetCodePage( 59 ); } }
        static public uint CharEncodingGBK				{ get { return GetCodePage( 82 ); } }
        static public uint CharEncodingPalmGB			{ get { return GetCodePage( 83 ); } }
        static public uint CharEncodingBig5				{ get { return GetCodePage( 60 ); } }
        static public uint CharEncodingBig5_HKSCS			{ get { return GetCodePage( 79 ); } }
        static public uint CharEncodingBig5Plus			{ get { return GetCodePage( 80 ); } }
        static public uint CharEncodingPalmBig5			{ get { return GetCodePage( 81 ); } }
        static public uint CharEncodingEucKr				{ get { return GetCodePage( 67 ); } }
        static public uint CharEncodingCP1253			{ get { return GetCodePage( 34 ); } }
        static public uint CharEncodingISO8859_9			{ get { return GetCodePage( 47 ); } }
        static public uint CharEncodingISO8859_8I		{ get { return GetCodePage( 70 ); } }
        static public uint CharEncodingISO8859_8			{ get { return GetCodePage( 71 ); } }
        static public uint CharEncodingCP1255			{ get { return GetCodePage( 72 ); } }
        static public uint CharEncodingCP1255V			{ get { return GetCodePage( 73 ); } }		
    }
}
