/*
 * Orders strings in natural order by splitting each into runs of digits and runs of non-digits and
 * comparing the runs pair by pair. Compare walks both strings with its own index, builds the next
 * run from each with InChunk deciding whether a character continues the run, and returns on the
 * first unequal pair. Digit runs compare by numeric value through BigInteger, and other pairs by
 * culture-aware string comparison. For example, "file9" vs "file10" ties on "file", then 9 < 10
 * gives -1. A string that runs out first sorts earlier.
 */
using System;
using System.Collections;
using System.Numerics;
using System.Text;

namespace AlphanumComparator
{
    public class AlphanumComparator : IComparer
    {
        private enum ChunkType {Alphanumeric, Numeric};
        /// <summary>
        /// Returns true when ch is the same kind, digit or not, as otherCh, which is the first
        /// character of the run being built.
        /// </summary>
        private bool InChunk(char ch, char otherCh)
        {
            ChunkType type = ChunkType.Alphanumeric;

            if (char.IsDigit(otherCh))
                type = ChunkType.Numeric;

            if ((type == ChunkType.Alphanumeric && char.IsDigit(ch)) || (type == ChunkType.Numeric && !char.IsDigit(ch)))
                return false;

            return true;
        }

        public int Compare(object x, object y)
        {
            String s1 = x as string;
            String s2 = y as string;
            // Any argument that is not a string, or is null, makes the pair compare equal.
            if (s1 == null || s2 == null)
            {
                return 0;
            }

            int thisMarker = 0, thatMarker = 0;
            BigInteger thisNumericChunk = 0, thatNumericChunk = 0;

            while ((thisMarker < s1.Length) || (thatMarker < s2.Length))
            {
                // Reached only when at least one string has characters left, so the exhausted one
                // is the shorter and sorts first.
                if (thisMarker >= s1.Length)
                    return -1;
                else if (thatMarker >= s2.Length)
                    return 1;

                char thisCh = s1[thisMarker];
                char thatCh = s2[thatMarker];

                StringBuilder thisChunk = new StringBuilder();
                StringBuilder thatChunk = new StringBuilder();

                // The first character always starts the run and later ones join while InChunk
                // holds, so "ab12" yields "ab" and then "12".
                while ((thisMarker < s1.Length) && (thisChunk.Length == 0 || InChunk(thisCh, thisChunk[0])))
                {
                    thisChunk.Append(thisCh);
                    thisMarker++;

                    if (thisMarker < s1.Length)
                    {
                        thisCh = s1[thisMarker];
                    }
                }

                while ((thatMarker < s2.Length) && (thatChunk.Length == 0 || InChunk(thatCh, thatChunk[0])))
                {
                    thatChunk.Append(thatCh);
                    thatMarker++;

                    if (thatMarker < s2.Length)
                    {
                        thatCh = s2[thatMarker];
                    }
                }

                int result = 0;
                // Two digit chunks compare as numbers of any length, so "007" equals "7".
                if (char.IsDigit(thisChunk[0]) && char.IsDigit(thatChunk[0]))
                {
                    thisNumericChunk = BigInteger.Parse(thisChunk.ToString());
                    thatNumericChunk = BigInteger.Parse(thatChunk.ToString());

                    if (thisNumericChunk < thatNumericChunk)
                    {
                        result = -1;
                    }

                    if (thisNumericChunk > thatNumericChunk)
                    {
                        result = 1;
                    }
                }
                else
                {
                    // A digit run against a letter run also lands here, as a plain string
                    // comparison.
                    result = thisChunk.ToString().CompareTo(thatChunk.ToString());
                }

                if (result != 0)
                    return result;
            }

            return 0;
        }
    }
}
