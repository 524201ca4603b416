/*
 * Provides bit and grid-line helpers. isPowerTwoIntUnder33554432 maps 2^k to k for k from 0 to 25.
 * isBitConsecutiveInt uses it to test whether the set bits of an int form one unbroken run, and
 * reports the run's bounds. isDivideStep decides whether two horizontal or vertical grid segments,
 * or single cells, are more than one cell apart.
 */
using UnityEngine;

public class MyMathf
{
    /// <summary>
    /// Returns -1 for zero, negative numbers, non-powers of two and powers above 2^25.
    /// </summary>
    public static int isPowerTwoIntUnder33554432(int n)
    {

        switch (n)
        {

            case 1:
                return 0;
            case 2:
                return 1;
            case 4:
                return 2;
            case 8:
                return 3;
            case 16:
                return 4;
            case 32:
                return 5;
            case 64:
                return 6;
            case 128:
                return 7;
            case 256:
                return 8;
            case 512:
                return 9;
            case 1024:
                return 10;
            case 2048:
                return 11;
            case 4096:
                return 12;
            case 8192:
                return 13;
            case 16384:
                return 14;
            case 32768:
                return 15;
            case 65536:
                return 16;
            case 131072:
                return 17;
            case 262144:
                return 18;
            case 524288:
                return 19;
            case 1048576:
                return 20;
            case 2097152:
                return 21;
            case 4194304:
                return 22;
            case 8388608:
                return 23;
            case 16777216:
                return 24;
            case 33554432:
                return 25;
            default:
                return -1;
        }
    }


    /// <summary>
    /// Returns 1-based bit positions counted from the most significant bit of a 32-bit int, with
    /// start at the higher-order end. Example: 12 (binary 1100) has two trailing zeros, leaving 3,
    /// and 3+1 = 4 gives a run of 2 ones, so start = 33-2-2 = 29 and end = 32-2 = 30. Zero, a
    /// broken run such as 5 (101, and 101+1 = 6), or a run longer than 25 bits returns (0,0).
    /// </summary>
    public static startEndCord isBitConsecutiveInt(int n)
    {

        int number0 = 0;
        int number1 = 0;

        if (n == 0)
        {
            return new startEndCord(0, 0);
        }

        // n is nonzero here, so shifting off trailing zeros always ends.
        while ((n & 1) == 0)
        {
            n = n >> 1;
            number0++;
        }

        number1 = isPowerTwoIntUnder33554432(n + 1);
        if (number1 < 0)
        {
            return new startEndCord(0, 0);
        }

        return new startEndCord((byte)(33 - number1 - number0), (byte)(32 - number0));
    }

    /// <summary>
    /// Returns true when the two segments are apart. A segment is a cell when x1==x2 and y1==y2, a
    /// vertical line when x1==x2, or a horizontal line when y1==y2. For the range checks, each
    /// line's first coordinate must be no larger than its second.
    /// </summary>
    public static bool isDivideStep(lineCord lc1, lineCord lc2)
    {
        if (lc1.x1 == lc1.x2 && lc1.y1 == lc1.y2 && lc2.x1 == lc2.x2 && lc2.y1 == lc2.y2)
        {
            // Two cells touch when they are the same cell or orthogonally adjacent; diagonal
            // neighbours count as apart.
            if ((lc1.x1 == lc2.x1 && (lc1.y1 - lc2.y1 == 1 || lc1.y1 - lc2.y1 == -1 || lc1.y1 - lc2.y1 == 0)) || (lc1.y1 == lc2.y1 && (lc1.x1 - lc2.x1 == 1 || lc1.x1 - lc2.x1 == -1 || lc1.x1 - lc2.x1 == 0)))
            {
                return false;
            }
            return true;
        }
        else if (lc1.x1 == lc1.x2 && lc1.y1 == lc1.y2)
        {
            if (lc2.x1 == lc2.x2)
            {
                if (lc1.x1 == lc2.x1)
                {
                    // A cell touches a vertical line in its column if it lies on the line or one
                    // cell beyond either end. A cell paired with a line that is neither vertical
                    // nor horizontal reaches the final return false.
                    if (lc1.y1 >= lc2.y1 - 1 && lc1.y1 <= lc2.y2 + 1)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }//y2==y1
            else if (lc2.y1 == lc2.y2)
            {
                if (lc1.y1 == lc2.y1)
                {
                    if (lc1.x1 >= lc2.x1 - 1 && lc1.x1 <= lc2.x2 + 1)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }

        }
        else if (lc2.x1 == lc2.x2 && lc2.y1 == lc2.y2)
        {
            if (lc1.x1 == lc1.x2)
            {
                if (lc1.x1 == lc2.x1)
                {
                    if (lc2.y1 >= lc1.y1 - 1 && lc2.y1 <= lc1.y2 + 1)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }//y2==y1
            else if (lc1.y1 == lc1.y2)
            {
                if (lc1.y1 == lc2.y1)
                {
                    if (lc2.x1 >= lc1.x1 - 1 && lc2.x1 <= lc1.x2 + 1)
                    {
                        return false;
                    }
                    return true;
                }
                return true;
            }
        }
        else
        {

            if (lc1.x1 == lc1.x2 && lc2.x1 == lc2.x2)
            {
                if (lc1.x1 == lc2.x1)
                {
                    // Example: in one column, y 0..2 and y 4..6 are apart since 2 < 4-1, while y
                    // 0..2 and y 3..5 touch.
                    if (lc1.y2 < lc2.y1 - 1 || lc1.y1 > lc2.y2 + 1)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            else if (lc1.y1 == lc1.y2 && lc2.y1 == lc2.y2)
            {
                if (lc1.y1 == lc2.y1)
                {
                    if (lc1.x2 < lc2.x1 - 1 || lc1.x1 > lc2.x2 + 1)
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            // Any other pair of lines, including crossing or diagonal ones, is reported apart.
            return true;

        }
        return false;
    }
}

/// <summary>
/// Start and end of a bit run as returned by isBitConsecutiveInt; (0,0) means there is no single
/// run.
/// </summary>
public struct startEndCord
{
    public byte start;
    public byte end;
    public startEndCord(byte a, byte b)
    {
        start = a;
        end = b;
    }
}

public struct lineCord
{
    public int x1;
    public int y1;
    public int x2;
    public int y2;
    public int winner;
    public lineCord(int _x1, int _y1, int _x2, int _y2, int _winner)
    {
        x1 = _x1;
        y1 = _y1;
        x2 = _x2;
        y2 = _y2;
        winner = _winner;
    }
}
