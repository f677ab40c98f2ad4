/*
 * Formats a big integer as short display text. Below 1000 it prints the plain digits; otherwise it
 * prints the first three digits followed by a letter code that stands for how many digits the
 * number has. A chain of comparisons against powers of ten picks the code, and the first bound the
 * value falls below wins. Values past the last bound produce an empty string.
 */
using ScottGarland;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Callers in this program pass int reward amounts, which convert to BigInteger when passed in.
/// </summary>
public static class BigIn 
{
    /// <summary>
    /// The three leading digits carry no decimal point, so the scale lives only in the suffix:
    /// 1,234 gives "123A" and 12,345 gives "123B", and both show 123.
    /// </summary>
    public static string Tostringbig(BigInteger bigInteger)
    {
        // Stays empty if no branch matches, and that empty string is what gets returned for values
        // at or above the last bound.
        string str_result = string.Empty;
        // Zero and every negative value also take this branch and print in full, minus sign
        // included.
        if (bigInteger < 1000)
        {
            str_result = bigInteger.ToString();
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            // Substring(0, 3) is always in range here, because every value that reaches this point
            // has at least four digits.
            str_result = str_slice.Substring(0, 3) + "A";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            // Example: 98,765 is below 10^5 and becomes "987B"; the remaining digits are dropped,
            // not rounded.
            str_result = str_slice.Substring(0, 3) + "B";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "C";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            // Worked example: 1,234,567 has seven digits, so it fails every bound up to 10^6, is
            // below 10^7, and becomes "123D".
            str_result = str_slice.Substring(0, 3) + "D";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "E";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "F";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "G";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "H";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "I";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "J";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "J";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "K";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "L";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "M";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "N";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "O";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            // Each branch rebuilds the full decimal string only to take its first three
            // characters; the digit count is implied by which bound matched.
            str_result = str_slice.Substring(0, 3) + "P";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "Q";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "R";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "S";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "T";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "U";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "V";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "W";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "X";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "Y";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "Z";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "aa";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ab";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ac";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ad";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ae";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "af";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ag";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "aa";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "aa";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "aa";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("100000000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ah";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("1000000000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "ai";
        }
        else if (BigInteger.Compare(bigInteger, new BigInteger("10000000000000000000000000000000000000000000")) == -1)
        {
            string str_slice = bigInteger.ToString();
            str_result = str_slice.Substring(0, 3) + "aj";
        }

        // Callers put this string straight into Text labels, so an empty result shows as a blank
        // label.
        return str_result;
    }
}
