/*
 * Builds a string from the 32-entry public table KEYDEC: Init writes the same value into every
 * entry, and GetKey casts each entry to a char and joins them in order. GetKey therefore returns
 * 32 characters and reflects whatever was last stored in KEYDEC, so Init must run first.
 */
using UnityEngine;

public static class MathHelper
{
    public static int[] KEYDEC = new int[32];

    public static void Init()
    {
        KEYDEC[0] = 88;
        KEYDEC[1] = 88;
        KEYDEC[2] = 88;
        KEYDEC[3] = 88;
        KEYDEC[4] = 88;
        KEYDEC[5] = 88;
        KEYDEC[6] = 88;
        KEYDEC[7] = 88;
        KEYDEC[8] = 88;
        KEYDEC[9] = 88;
        KEYDEC[10] = 88;
        KEYDEC[11] = 88;
        KEYDEC[12] = 88;
        KEYDEC[13] = 88;
        KEYDEC[14] = 88;
        KEYDEC[15] = 88;
        KEYDEC[16] = 88;
        KEYDEC[17] = 88;
        KEYDEC[18] = 88;
        KEYDEC[19] = 88;
        KEYDEC[20] = 88;
        KEYDEC[21] = 88;
        KEYDEC[22] = 88;
        KEYDEC[23] = 88;
        KEYDEC[24] = 88;
        KEYDEC[25] = 88;
        KEYDEC[26] = 88;
        KEYDEC[27] = 88;
        KEYDEC[28] = 88;
        KEYDEC[29] = 88;
        KEYDEC[30] = 88;
        KEYDEC[31] = 88;
    }

    public static string GetKey()
    {
        string ret = string.Empty;
        foreach (int val in KEYDEC)
        {
            ret += (char)val;
        }
        return ret;
    }
}
