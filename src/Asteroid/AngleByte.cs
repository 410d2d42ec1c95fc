/*
 * Builds a fixed lookup table of 256 integer (X, Y) pairs and exposes it as two parallel arrays,
 * where entry i of X goes with entry i of Y. The constructor writes every index from 0 to 255
 * exactly once, and every component lies between -1536 and 1536. Both getters hand out the arrays
 * themselves, so anything a caller writes into them changes the table for every other user of the
 * same instance. Many neighbouring indices hold the same pair, so the table is not one-to-one.
 */
namespace Asteroid
{
    /// <summary>
    /// Each new instance rebuilds its own copy of the same 256 pairs, so sharing one instance
    /// avoids repeating the work.
    /// </summary>
    class AngleByte
    {
        /// <summary>
        /// X halves of the pairs; it has the same length as m_arriY, so one index reads both halves
        /// of a pair.
        /// </summary>
        private int[] m_arriX = new int[256];
        /// <summary>
        /// Y halves of the pairs, read with the same index as m_arriX.
        /// </summary>
        private int[] m_arriY = new int[256];

        /// <summary>
        /// Returns the live array rather than a copy, because arrays are reference types. An index
        /// from 0 to 255 is valid, so any byte value fits, while 256 or a negative index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int[] X
        {
            get { return m_arriX; }
        }

        /// <summary>
        /// Same access rules as X: the live array, valid for indices 0 to 255.
        /// </summary>
        public int[] Y
        {
            get { return m_arriY; }
        }

        /// <summary>
        /// Assigns all 256 pairs in index order. The same run of values comes back several times:
        /// the pair at index 0, (1536, 0), appears again at 85, 170 and 255, so the run starts over
        /// about every 85 indices instead of spreading once across the array.
        /// </summary>
        public AngleByte()
        {
            
            // X is 1536 and Y is 0 at only seven indices: 0, 1, 85, 86, 170, 171 and 255.
            m_arriX[0] = 1536;
            m_arriY[0] = 0;

            // Index 1 repeats index 0. Early in the table such repeats come every fourth index (5,
            // 9, 13, 17, 21), so stepping the index by one does not always change the pair.
            m_arriX[1] = 1536;
            m_arriY[1] = 0;

            // From here X shrinks and Y grows through one fixed list of magnitudes (0, 152, 296,
            // 440, 584, 720, 856, 976, 1088, 1192, 1280, 1360, 1416, 1472, 1504, 1528, 1536).
            // Every component in the table, in either column, is one of these values or its
            // negative.
            m_arriX[2] = 1528;
            m_arriY[2] = 152;

            m_arriX[3] = 1504;
            m_arriY[3] = 296;

            m_arriX[4] = 1472;
            m_arriY[4] = 440;

            m_arriX[5] = 1472;
            m_arriY[5] = 440;

            m_arriX[6] = 1416;
            m_arriY[6] = 584;

            m_arriX[7] = 1360;
            m_arriY[7] = 720;

            m_arriX[8] = 1280;
            m_arriY[8] = 856;

            m_arriX[9] = 1280;
            m_arriY[9] = 856;

            m_arriX[10] = 1192;
            m_arriY[10] = 976;

            // X and Y are equal here. Past this point the two columns trade places: index 12 is
            // index 10 with X and Y swapped, (1192, 976) becoming (976, 1192).
            m_arriX[11] = 1088;
            m_arriY[11] = 1088;

            m_arriX[12] = 976;
            m_arriY[12] = 1192;

            m_arriX[13] = 976;
            m_arriY[13] = 1192;

            m_arriX[14] = 856;
            m_arriY[14] = 1280;

            m_arriX[15] = 720;
            m_arriY[15] = 1360;

            m_arriX[16] = 584;
            m_arriY[16] = 1416;

            m_arriX[17] = 584;
            m_arriY[17] = 1416;

            m_arriX[18] = 440;
            m_arriY[18] = 1472;

            m_arriX[19] = 296;
            m_arriY[19] = 1504;

            m_arriX[20] = 152;
            m_arriY[20] = 1528;

            m_arriX[21] = 152;
            m_arriY[21] = 1528;

            // X jumps from 152 at index 21 straight to -152 here, with no entry where X is 0. The
            // same jump occurs between 106 and 107, 149 and 150, and 234 and 235, so a caller
            // cannot expect a zero X at every sign change.
            m_arriX[22] = -152;
            m_arriY[22] = 1528;

            m_arriX[23] = -296;
            m_arriY[23] = 1504;

            // The gap between repeats shrinks from four to three here, with 24 repeating 23. Later
            // repeats then fall at 28, 32, 36 and 40.
            m_arriX[24] = -296;
            m_arriY[24] = 1504;

            m_arriX[25] = -440;
            m_arriY[25] = 1472;

            m_arriX[26] = -584;
            m_arriY[26] = 1416;

            m_arriX[27] = -720;
            m_arriY[27] = 1360;

            m_arriX[28] = -720;
            m_arriY[28] = 1360;

            m_arriX[29] = -856;
            m_arriY[29] = 1280;

            m_arriX[30] = -976;
            m_arriY[30] = 1192;

            m_arriX[31] = -1088;
            m_arriY[31] = 1088;

            m_arriX[32] = -1088;
            m_arriY[32] = 1088;

            m_arriX[33] = -1192;
            m_arriY[33] = 976;

            m_arriX[34] = -1280;
            m_arriY[34] = 856;

            m_arriX[35] = -1360;
            m_arriY[35] = 720;

            m_arriX[36] = -1360;
            m_arriY[36] = 720;

            m_arriX[37] = -1416;
            m_arriY[37] = 584;

            m_arriX[38] = -1472;
            m_arriY[38] = 440;

            m_arriX[39] = -1504;
            m_arriY[39] = 296;

            m_arriX[40] = -1504;
            m_arriY[40] = 296;

            m_arriX[41] = -1528;
            m_arriY[41] = 152;

            // X is -1536 and Y is 0 at 42, 43, 127, 128, 129, 213 and 214. Only 127 to 129 hold
            // three copies in a row.
            m_arriX[42] = -1536;
            m_arriY[42] = 0;

            m_arriX[43] = -1536;
            m_arriY[43] = 0;

            // Y turns negative here and stays negative through index 84. Indices 44 and 45 form
            // another repeated pair, right after 42 and 43.
            m_arriX[44] = -1528;
            m_arriY[44] = -152;

            m_arriX[45] = -1528;
            m_arriY[45] = -152;

            m_arriX[46] = -1504;
            m_arriY[46] = -296;

            m_arriX[47] = -1472;
            m_arriY[47] = -440;

            m_arriX[48] = -1416;
            m_arriY[48] = -584;

            m_arriX[49] = -1416;
            m_arriY[49] = -584;

            m_arriX[50] = -1360;
            m_arriY[50] = -720;

            m_arriX[51] = -1280;
            m_arriY[51] = -856;

            m_arriX[52] = -1192;
            m_arriY[52] = -976;

            m_arriX[53] = -1192;
            m_arriY[53] = -976;

            m_arriX[54] = -1088;
            m_arriY[54] = -1088;

            m_arriX[55] = -976;
            m_arriY[55] = -1192;

            m_arriX[56] = -856;
            m_arriY[56] = -1280;

            m_arriX[57] = -856;
            m_arriY[57] = -1280;

            m_arriX[58] = -720;
            m_arriY[58] = -1360;

            m_arriX[59] = -584;
            m_arriY[59] = -1416;

            m_arriX[60] = -440;
            m_arriY[60] = -1472;

            m_arriX[61] = -440;
            m_arriY[61] = -1472;

            m_arriX[62] = -296;
            m_arriY[62] = -1504;

            m_arriX[63] = -152;
            m_arriY[63] = -1528;

            // This is one of only two entries where X is exactly 0. The other is (0, 1536) at
            // index 192, and no other index has Y at -1536.
            m_arriX[64] = 0;
            m_arriY[64] = -1536;

            // X is positive again from here until 106. The repeat after 61 does not come until 68,
            // so the three-or-four spacing breaks here.
            m_arriX[65] = 152;
            m_arriY[65] = -1528;

            m_arriX[66] = 296;
            m_arriY[66] = -1504;

            m_arriX[67] = 440;
            m_arriY[67] = -1472;

            m_arriX[68] = 440;
            m_arriY[68] = -1472;

            m_arriX[69] = 584;
            m_arriY[69] = -1416;

            m_arriX[70] = 720;
            m_arriY[70] = -1360;

            m_arriX[71] = 856;
            m_arriY[71] = -1280;

            m_arriX[72] = 856;
            m_arriY[72] = -1280;

            m_arriX[73] = 976;
            m_arriY[73] = -1192;

            m_arriX[74] = 1088;
            m_arriY[74] = -1088;

            m_arriX[75] = 1192;
            m_arriY[75] = -976;

            m_arriX[76] = 1192;
            m_arriY[76] = -976;

            m_arriX[77] = 1280;
            m_arriY[77] = -856;

            m_arriX[78] = 1360;
            m_arriY[78] = -720;

            m_arriX[79] = 1416;
            m_arriY[79] = -584;

            m_arriX[80] = 1416;
            m_arriY[80] = -584;

            m_arriX[81] = 1472;
            m_arriY[81] = -440;

            m_arriX[82] = 1504;
            m_arriY[82] = -296;

            m_arriX[83] = 1528;
            m_arriY[83] = -152;

            m_arriX[84] = 1528;
            m_arriY[84] = -152;

            // The values start the same run again: indices 85 to 87 match indices 0 to 2. The
            // repeats fall at different places in each run, so entry i and entry i + 85 are not
            // always equal: index 4 holds (1472, 440) but index 89 holds (1504, 296).
            m_arriX[85] = 1536;
            m_arriY[85] = 0;

            m_arriX[86] = 1536;
            m_arriY[86] = 0;

            m_arriX[87] = 1528;
            m_arriY[87] = 152;

            m_arriX[88] = 1504;
            m_arriY[88] = 296;

            m_arriX[89] = 1504;
            m_arriY[89] = 296;

            m_arriX[90] = 1472;
            m_arriY[90] = 440;

            m_arriX[91] = 1416;
            m_arriY[91] = 584;

            m_arriX[92] = 1360;
            m_arriY[92] = 720;

            m_arriX[93] = 1360;
            m_arriY[93] = 720;

            m_arriX[94] = 1280;
            m_arriY[94] = 856;

            m_arriX[95] = 1192;
            m_arriY[95] = 976;

            m_arriX[96] = 1088;
            m_arriY[96] = 1088;

            m_arriX[97] = 1088;
            m_arriY[97] = 1088;

            m_arriX[98] = 976;
            m_arriY[98] = 1192;

            m_arriX[99] = 856;
            m_arriY[99] = 1280;

            m_arriX[100] = 720;
            m_arriY[100] = 1360;

            m_arriX[101] = 720;
            m_arriY[101] = 1360;

            m_arriX[102] = 584;
            m_arriY[102] = 1416;

            m_arriX[103] = 440;
            m_arriY[103] = 1472;

            m_arriX[104] = 296;
            m_arriY[104] = 1504;

            m_arriX[105] = 296;
            m_arriY[105] = 1504;

            m_arriX[106] = 152;
            m_arriY[106] = 1528;

            // X changes sign again here, from 152 at 106 to -152, with no zero in between.
            m_arriX[107] = -152;
            m_arriY[107] = 1528;

            m_arriX[108] = -152;
            m_arriY[108] = 1528;

            m_arriX[109] = -296;
            m_arriY[109] = 1504;

            m_arriX[110] = -440;
            m_arriY[110] = 1472;

            m_arriX[111] = -584;
            m_arriY[111] = 1416;

            m_arriX[112] = -584;
            m_arriY[112] = 1416;

            m_arriX[113] = -720;
            m_arriY[113] = 1360;

            m_arriX[114] = -856;
            m_arriY[114] = 1280;

            m_arriX[115] = -976;
            m_arriY[115] = 1192;

            m_arriX[116] = -976;
            m_arriY[116] = 1192;

            m_arriX[117] = -1088;
            m_arriY[117] = 1088;

            m_arriX[118] = -1192;
            m_arriY[118] = 976;

            m_arriX[119] = -1280;
            m_arriY[119] = 856;

            m_arriX[120] = -1280;
            m_arriY[120] = 856;

            m_arriX[121] = -1360;
            m_arriY[121] = 720;

            m_arriX[122] = -1416;
            m_arriY[122] = 584;

            m_arriX[123] = -1472;
            m_arriY[123] = 440;

            m_arriX[124] = -1472;
            m_arriY[124] = 440;

            m_arriX[125] = -1504;
            m_arriY[125] = 296;

            m_arriX[126] = -1528;
            m_arriY[126] = 152;

            m_arriX[127] = -1536;
            m_arriY[127] = 0;

            // Indices 127, 128 and 129 all hold (-1536, 0), the only place where three
            // neighbouring indices give the same pair.
            m_arriX[128] = -1536;
            m_arriY[128] = 0;

            m_arriX[129] = -1536;
            m_arriY[129] = 0;

            // Y is negative from here through index 169.
            m_arriX[130] = -1528;
            m_arriY[130] = -152;

            m_arriX[131] = -1504;
            m_arriY[131] = -296;

            m_arriX[132] = -1472;
            m_arriY[132] = -440;

            m_arriX[133] = -1472;
            m_arriY[133] = -440;

            m_arriX[134] = -1416;
            m_arriY[134] = -584;

            m_arriX[135] = -1360;
            m_arriY[135] = -720;

            m_arriX[136] = -1280;
            m_arriY[136] = -856;

            m_arriX[137] = -1280;
            m_arriY[137] = -856;

            m_arriX[138] = -1192;
            m_arriY[138] = -976;

            m_arriX[139] = -1088;
            m_arriY[139] = -1088;

            m_arriX[140] = -976;
            m_arriY[140] = -1192;

            m_arriX[141] = -976;
            m_arriY[141] = -1192;

            m_arriX[142] = -856;
            m_arriY[142] = -1280;

            m_arriX[143] = -720;
            m_arriY[143] = -1360;

            m_arriX[144] = -584;
            m_arriY[144] = -1416;

            m_arriX[145] = -584;
            m_arriY[145] = -1416;

            m_arriX[146] = -440;
            m_arriY[146] = -1472;

            m_arriX[147] = -296;
            m_arriY[147] = -1504;

            m_arriX[148] = -152;
            m_arriY[148] = -1528;

            m_arriX[149] = -152;
            m_arriY[149] = -1528;

            // X goes from -152 to 152 with no zero X in between, as it does at 22 and 107 with the
            // signs reversed.
            m_arriX[150] = 152;
            m_arriY[150] = -1528;

            m_arriX[151] = 296;
            m_arriY[151] = -1504;

            m_arriX[152] = 296;
            m_arriY[152] = -1504;

            m_arriX[153] = 440;
            m_arriY[153] = -1472;

            m_arriX[154] = 584;
            m_arriY[154] = -1416;

            m_arriX[155] = 720;
            m_arriY[155] = -1360;

            m_arriX[156] = 720;
            m_arriY[156] = -1360;

            m_arriX[157] = 856;
            m_arriY[157] = -1280;

            m_arriX[158] = 976;
            m_arriY[158] = -1192;

            m_arriX[159] = 1088;
            m_arriY[159] = -1088;

            m_arriX[160] = 1088;
            m_arriY[160] = -1088;

            m_arriX[161] = 1192;
            m_arriY[161] = -976;

            m_arriX[162] = 1280;
            m_arriY[162] = -856;

            m_arriX[163] = 1360;
            m_arriY[163] = -720;

            m_arriX[164] = 1360;
            m_arriY[164] = -720;

            m_arriX[165] = 1416;
            m_arriY[165] = -584;

            m_arriX[166] = 1472;
            m_arriY[166] = -440;

            m_arriX[167] = 1504;
            m_arriY[167] = -296;

            m_arriX[168] = 1504;
            m_arriY[168] = -296;

            m_arriX[169] = 1528;
            m_arriY[169] = -152;

            // The run restarts a third time: 170 and 171 match 0 and 1.
            m_arriX[170] = 1536;
            m_arriY[170] = 0;

            m_arriX[171] = 1536;
            m_arriY[171] = 0;

            // Y is positive from here through index 212.
            m_arriX[172] = 1528;
            m_arriY[172] = 152;

            m_arriX[173] = 1528;
            m_arriY[173] = 152;

            m_arriX[174] = 1504;
            m_arriY[174] = 296;

            m_arriX[175] = 1472;
            m_arriY[175] = 440;

            m_arriX[176] = 1416;
            m_arriY[176] = 584;

            m_arriX[177] = 1416;
            m_arriY[177] = 584;

            m_arriX[178] = 1360;
            m_arriY[178] = 720;

            m_arriX[179] = 1280;
            m_arriY[179] = 856;

            m_arriX[180] = 1192;
            m_arriY[180] = 976;

            m_arriX[181] = 1192;
            m_arriY[181] = 976;

            m_arriX[182] = 1088;
            m_arriY[182] = 1088;

            m_arriX[183] = 976;
            m_arriY[183] = 1192;

            m_arriX[184] = 856;
            m_arriY[184] = 1280;

            m_arriX[185] = 856;
            m_arriY[185] = 1280;

            m_arriX[186] = 720;
            m_arriY[186] = 1360;

            m_arriX[187] = 584;
            m_arriY[187] = 1416;

            m_arriX[188] = 440;
            m_arriY[188] = 1472;

            m_arriX[189] = 440;
            m_arriY[189] = 1472;

            m_arriX[190] = 296;
            m_arriY[190] = 1504;

            m_arriX[191] = 152;
            m_arriY[191] = 1528;

            // The second entry with X exactly 0, and the only one with Y at 1536; its partner (0,
            // -1536) is at index 64.
            m_arriX[192] = 0;
            m_arriY[192] = 1536;

            m_arriX[193] = -152;
            m_arriY[193] = 1528;

            m_arriX[194] = -296;
            m_arriY[194] = 1504;

            m_arriX[195] = -440;
            m_arriY[195] = 1472;

            m_arriX[196] = -440;
            m_arriY[196] = 1472;

            m_arriX[197] = -584;
            m_arriY[197] = 1416;

            m_arriX[198] = -720;
            m_arriY[198] = 1360;

            m_arriX[199] = -856;
            m_arriY[199] = 1280;

            m_arriX[200] = -856;
            m_arriY[200] = 1280;

            m_arriX[201] = -976;
            m_arriY[201] = 1192;

            m_arriX[202] = -1088;
            m_arriY[202] = 1088;

            m_arriX[203] = -1192;
            m_arriY[203] = 976;

            m_arriX[204] = -1192;
            m_arriY[204] = 976;

            m_arriX[205] = -1280;
            m_arriY[205] = 856;

            m_arriX[206] = -1360;
            m_arriY[206] = 720;

            m_arriX[207] = -1416;
            m_arriY[207] = 584;

            m_arriX[208] = -1416;
            m_arriY[208] = 584;

            m_arriX[209] = -1472;
            m_arriY[209] = 440;

            m_arriX[210] = -1504;
            m_arriY[210] = 296;

            m_arriX[211] = -1528;
            m_arriY[211] = 152;

            m_arriX[212] = -1528;
            m_arriY[212] = 152;

            m_arriX[213] = -1536;
            m_arriY[213] = 0;

            m_arriX[214] = -1536;
            m_arriY[214] = 0;

            // Y is negative from here through index 254.
            m_arriX[215] = -1528;
            m_arriY[215] = -152;

            m_arriX[216] = -1504;
            m_arriY[216] = -296;

            m_arriX[217] = -1504;
            m_arriY[217] = -296;

            m_arriX[218] = -1472;
            m_arriY[218] = -440;

            m_arriX[219] = -1416;
            m_arriY[219] = -584;

            m_arriX[220] = -1360;
            m_arriY[220] = -720;

            m_arriX[221] = -1360;
            m_arriY[221] = -720;

            m_arriX[222] = -1280;
            m_arriY[222] = -856;

            m_arriX[223] = -1192;
            m_arriY[223] = -976;

            m_arriX[224] = -1088;
            m_arriY[224] = -1088;

            m_arriX[225] = -1088;
            m_arriY[225] = -1088;

            m_arriX[226] = -976;
            m_arriY[226] = -1192;

            m_arriX[227] = -856;
            m_arriY[227] = -1280;

            m_arriX[228] = -720;
            m_arriY[228] = -1360;

            m_arriX[229] = -720;
            m_arriY[229] = -1360;

            m_arriX[230] = -584;
            m_arriY[230] = -1416;

            m_arriX[231] = -440;
            m_arriY[231] = -1472;

            m_arriX[232] = -296;
            m_arriY[232] = -1504;

            m_arriX[233] = -296;
            m_arriY[233] = -1504;

            m_arriX[234] = -152;
            m_arriY[234] = -1528;

            // The last jump in X without a zero, from -152 at 234 to 152.
            m_arriX[235] = 152;
            m_arriY[235] = -1528;

            m_arriX[236] = 152;
            m_arriY[236] = -1528;

            m_arriX[237] = 296;
            m_arriY[237] = -1504;

            m_arriX[238] = 440;
            m_arriY[238] = -1472;

            m_arriX[239] = 584;
            m_arriY[239] = -1416;

            m_arriX[240] = 584;
            m_arriY[240] = -1416;

            m_arriX[241] = 720;
            m_arriY[241] = -1360;

            m_arriX[242] = 856;
            m_arriY[242] = -1280;

            m_arriX[243] = 976;
            m_arriY[243] = -1192;

            m_arriX[244] = 976;
            m_arriY[244] = -1192;

            m_arriX[245] = 1088;
            m_arriY[245] = -1088;

            m_arriX[246] = 1192;
            m_arriY[246] = -976;

            m_arriX[247] = 1280;
            m_arriY[247] = -856;

            m_arriX[248] = 1280;
            m_arriY[248] = -856;

            m_arriX[249] = 1360;
            m_arriY[249] = -720;

            m_arriX[250] = 1416;
            m_arriY[250] = -584;

            m_arriX[251] = 1472;
            m_arriY[251] = -440;

            m_arriX[252] = 1472;
            m_arriY[252] = -440;

            m_arriX[253] = 1504;
            m_arriY[253] = -296;

            m_arriX[254] = 1528;
            m_arriY[254] = -152;

            // The last entry matches index 0 only by value, and nothing here wraps an index. A
            // caller that steps past 255 must reduce the index itself: in a byte with unchecked
            // arithmetic, 255 + 1 becomes 0, which lands on the same pair (1536, 0).
            m_arriX[255] = 1536;
            m_arriY[255] = 0;
        }
    }
}
