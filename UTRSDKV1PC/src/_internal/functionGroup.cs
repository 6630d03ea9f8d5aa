/*
 * Static helpers for byte-level data: an additive checksum over an inclusive index range,
 * conversion between byte arrays and Shift-JIS text (code page 932), and formatting of bytes as
 * hexadecimal text. The methods share no state and do not call one another, so they can be used in
 * any order.
 */
using System;
using System.Text;

namespace UTRSDKV1PC._internal
{
    class functionGroup
    {
        /// <summary>
        /// 受信ﾃﾞｰﾀ:チェックサムを計算する
        /// </summary>
        /// <param name="sourcedata">対象となるデータ配列</param>
        /// <param name="startindex">開始位置</param>
        /// <param name="endindex">終了位置</param>
        /// <returns>チェックサムを返します</returns>
        public static byte CalcCheckSum(byte[] sourcedata, int startindex, int endindex)
        {
            byte retsum = 0;

            // Both endindex and startindex are included, so {0xFF, 0x02} over 0..1 sums to (255 +
            // 2) % 256 = 1. If endindex is less than startindex, the loop never runs and the
            // result is 0.
            for (int i = startindex; i <= endindex; i++)
            {
                // An index past the end of the array makes the whole result 0 instead of throwing.
                if (i > (sourcedata.Length - 1)) { return 0; }

                retsum = (byte)((retsum + sourcedata[i]) % 256);
            }

            return retsum;
        }

        /// <summary>
        /// Byte配列の指定された開始位置から指定された長さをShift-JISの文字列に変換する
        /// </summary>
        /// <param name="bytArray">Byte配列</param>
        /// <param name="start">開始位置</param>
        /// <param name="length">長さ</param>
        /// <returns>Shift-JISの文字列</returns>
        public static string ByteArrayToSJISString(byte[] bytArray, int start, int length)
        {
            try
            {
                string str = "";
                int getLength = 0;

                if (bytArray == null) { return str; }
                // A null array, a start outside the array, or a length of zero or less each give
                // an empty string.
                if (start < 0 || start > bytArray.Length - 1) { return str; }
                if (length <= 0) { return str; }

                // Clamps the read to the array's end: with length 10, start 8 and length 5, only 2
                // bytes are decoded.
                if (bytArray.Length < (start + length) )
                {
                    getLength = bytArray.Length - start;
                }
                else
                {
                    getLength = length;
                }

                str = System.Text.Encoding.GetEncoding(932).GetString(bytArray, start, getLength);

                return str;
            }
            catch (Exception outerr)
            {
                throw outerr;
            }
        }

        /// <summary>
        /// バイトデータ配列を16進数表記文字列に変換する
        /// </summary>
        /// <param name="bytArray">バイトデータ配列</param>
        /// <param name="divSpace">分割スペース有無フラグ区切りが有ればTrue 無し：False</param>
        /// <returns>16進数表記文字列</returns>
        public static string ByteArrayToHexString(byte[] bytArray, bool divSpace)
        {
            try
            {
                int ind = 0;
                string HexString = "";

                if (bytArray == null) { return HexString; }

                for (ind = 0; ind < bytArray.Length; ind++)
                {
                    // BitConverter.ToString gives two uppercase digits for one byte, e.g. 0x0A
                    // becomes "0A".
                    HexString = HexString + System.BitConverter.ToString(bytArray, ind, 1).PadLeft(2, System.Convert.ToChar("0"));
                    // The space goes only between bytes, so {0x02, 0x03} gives "02 03" with no
                    // trailing space.
                    if (divSpace && ind < bytArray.Length - 1) { HexString = HexString + " "; };
                }

                return HexString;
            }
            catch (Exception wkerr)
            {
                throw wkerr;
            }
        }

        /// <summary>
        /// Shift-JISの文字列をバイト配列に変換する
        /// </summary>
        /// <param name="str">変換する文字列</param>
        /// <returns>変換したバイト配列を返します</returns>
        public static byte[] SJISStringToByteArray(string str)
        {
            // Encoding.GetBytes throws ArgumentNullException when str is null.
            return System.Text.Encoding.GetEncoding(932).GetBytes(str);
        }

    }
}
