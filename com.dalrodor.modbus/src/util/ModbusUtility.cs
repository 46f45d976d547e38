/*
 * Offers static helpers for frame checks and address splitting. GetCrc16 computes a 16-bit value
 * over a byte frame using the 512-byte static table, which CrcModbus refills at the start of every
 * GetCrc16 call. CalculateLrc returns the byte that brings the data's byte sum to zero modulo 256.
 * GetFileNoAndOffset splits an address into fixed 10000-wide blocks. GetFileNumber and
 * GetRecordNumber split a register address by a per-file count taken from ModbusConstants. The
 * table is the only state shared between calls, and no method here needs another to be called
 * first.
 */
using System;
using com.dalrodor.util;

namespace com.dalrodor.modbus.util
{
    /// <summary>
    /// A static class, so every member is called through the type name and nothing is created per
    /// caller.
    /// </summary>
    public static class ModbusUtility
    {
        /// <summary>
        /// GetCrc16 reads these 512 bytes as two halves of 256. Indexes 0 to 255 feed the next low
        /// byte and 256 to 511 become the next high byte. The array starts zeroed and only
        /// CrcModbus writes it.
        /// </summary>
        static byte[] crc_table = new byte[512];

        /// <summary>
        /// Assigns a constant to each of the 512 entries, so running it again leaves the table
        /// unchanged. Because GetCrc16 calls it first, the table is filled before any lookup and no
        /// separate setup call is needed. Changing any value here changes the result for every
        /// frame whose bytes lead to that index.
        /// </summary>
        private static void CrcModbus()
        {
            //CRC_TALOF
            crc_table[0] = 0x00;
            // Entries 0 to 255 are indexed directly by iCalIndex in GetCrc16; each is XORed with
            // the running high byte to give the next low byte.
            crc_table[1] = 0xC1;
            crc_table[2] = 0x81;
            crc_table[3] = 0x40;
            crc_table[4] = 0x01;
            crc_table[5] = 0xC0;
            crc_table[6] = 0x80;
            crc_table[7] = 0x41;
            crc_table[8] = 0x01;
            crc_table[9] = 0xC0;
            crc_table[10] = 0x80;
            crc_table[11] = 0x41;
            crc_table[12] = 0x00;
            crc_table[13] = 0xC1;
            crc_table[14] = 0x81;
            crc_table[15] = 0x40;
            crc_table[16] = 0x01;
            crc_table[17] = 0xC0;
            crc_table[18] = 0x80;
            crc_table[19] = 0x41;
            crc_table[20] = 0x00;
            crc_table[21] = 0xC1;
            crc_table[22] = 0x81;
            crc_table[23] = 0x40;
            crc_table[24] = 0x00;
            crc_table[25] = 0xC1;
            crc_table[26] = 0x81;
            crc_table[27] = 0x40;
            crc_table[28] = 0x01;
            crc_table[29] = 0xC0;
            crc_table[30] = 0x80;
            crc_table[31] = 0x41;
            crc_table[32] = 0x01;
            crc_table[33] = 0xC0;
            crc_table[34] = 0x80;
            crc_table[35] = 0x41;
            crc_table[36] = 0x00;
            crc_table[37] = 0xC1;
            crc_table[38] = 0x81;
            crc_table[39] = 0x40;
            crc_table[40] = 0x00;
            crc_table[41] = 0xC1;
            crc_table[42] = 0x81;
            crc_table[43] = 0x40;
            crc_table[44] = 0x01;
            crc_table[45] = 0xC0;
            crc_table[46] = 0x80;
            crc_table[47] = 0x41;
            crc_table[48] = 0x00;
            crc_table[49] = 0xC1;
            crc_table[50] = 0x81;
            crc_table[51] = 0x40;
            crc_table[52] = 0x01;
            crc_table[53] = 0xC0;
            crc_table[54] = 0x80;
            crc_table[55] = 0x41;
            crc_table[56] = 0x01;
            crc_table[57] = 0xC0;
            crc_table[58] = 0x80;
            crc_table[59] = 0x41;
            crc_table[60] = 0x00;
            crc_table[61] = 0xC1;
            crc_table[62] = 0x81;
            crc_table[63] = 0x40;
            crc_table[64] = 0x01;
            crc_table[65] = 0xC0;
            crc_table[66] = 0x80;
            crc_table[67] = 0x41;
            crc_table[68] = 0x00;
            crc_table[69] = 0xC1;
            crc_table[70] = 0x81;
            crc_table[71] = 0x40;
            crc_table[72] = 0x00;
            crc_table[73] = 0xC1;
            crc_table[74] = 0x81;
            crc_table[75] = 0x40;
            crc_table[76] = 0x01;
            crc_table[77] = 0xC0;
            crc_table[78] = 0x80;
            crc_table[79] = 0x41;
            crc_table[80] = 0x00;
            crc_table[81] = 0xC1;
            crc_table[82] = 0x81;
            crc_table[83] = 0x40;
            crc_table[84] = 0x01;
            crc_table[85] = 0xC0;
            crc_table[86] = 0x80;
            crc_table[87] = 0x41;
            crc_table[88] = 0x01;
            crc_table[89] = 0xC0;
            crc_table[90] = 0x80;
            crc_table[91] = 0x41;
            crc_table[92] = 0x00;
            crc_table[93] = 0xC1;
            crc_table[94] = 0x81;
            crc_table[95] = 0x40;
            crc_table[96] = 0x00;
            crc_table[97] = 0xC1;
            crc_table[98] = 0x81;
            crc_table[99] = 0x40;
            crc_table[100] = 0x01;
            crc_table[101] = 0xC0;
            crc_table[102] = 0x80;
            crc_table[103] = 0x41;
            crc_table[104] = 0x01;
            crc_table[105] = 0xC0;
            crc_table[106] = 0x80;
            crc_table[107] = 0x41;
            crc_table[108] = 0x00;
            crc_table[109] = 0xC1;
            crc_table[110] = 0x81;
            crc_table[111] = 0x40;
            crc_table[112] = 0x01;
            crc_table[113] = 0xC0;
            crc_table[114] = 0x80;
            crc_table[115] = 0x41;
            crc_table[116] = 0x00;
            crc_table[117] = 0xC1;
            crc_table[118] = 0x81;
            crc_table[119] = 0x40;
            crc_table[120] = 0x00;
            crc_table[121] = 0xC1;
            crc_table[122] = 0x81;
            crc_table[123] = 0x40;
            crc_table[124] = 0x01;
            crc_table[125] = 0xC0;
            crc_table[126] = 0x80;
            crc_table[127] = 0x41;
            crc_table[128] = 0x01;
            crc_table[129] = 0xC0;
            crc_table[130] = 0x80;
            crc_table[131] = 0x41;
            crc_table[132] = 0x00;
            crc_table[133] = 0xC1;
            crc_table[134] = 0x81;
            crc_table[135] = 0x40;
            crc_table[136] = 0x00;
            crc_table[137] = 0xC1;
            crc_table[138] = 0x81;
            crc_table[139] = 0x40;
            crc_table[140] = 0x01;
            crc_table[141] = 0xC0;
            crc_table[142] = 0x80;
            crc_table[143] = 0x41;
            crc_table[144] = 0x00;
            crc_table[145] = 0xC1;
            crc_table[146] = 0x81;
            crc_table[147] = 0x40;
            crc_table[148] = 0x01;
            crc_table[149] = 0xC0;
            crc_table[150] = 0x80;
            crc_table[151] = 0x41;
            crc_table[152] = 0x01;
            crc_table[153] = 0xC0;
            crc_table[154] = 0x80;
            crc_table[155] = 0x41;
            crc_table[156] = 0x00;
            crc_table[157] = 0xC1;
            crc_table[158] = 0x81;
            crc_table[159] = 0x40;
            crc_table[160] = 0x00;
            crc_table[161] = 0xC1;
            crc_table[162] = 0x81;
            crc_table[163] = 0x40;
            crc_table[164] = 0x01;
            crc_table[165] = 0xC0;
            crc_table[166] = 0x80;
            crc_table[167] = 0x41;
            crc_table[168] = 0x01;
            crc_table[169] = 0xC0;
            crc_table[170] = 0x80;
            crc_table[171] = 0x41;
            crc_table[172] = 0x00;
            crc_table[173] = 0xC1;
            crc_table[174] = 0x81;
            crc_table[175] = 0x40;
            crc_table[176] = 0x01;
            crc_table[177] = 0xC0;
            crc_table[178] = 0x80;
            crc_table[179] = 0x41;
            crc_table[180] = 0x00;
            crc_table[181] = 0xC1;
            crc_table[182] = 0x81;
            crc_table[183] = 0x40;
            crc_table[184] = 0x00;
            crc_table[185] = 0xC1;
            crc_table[186] = 0x81;
            crc_table[187] = 0x40;
            crc_table[188] = 0x01;
            crc_table[189] = 0xC0;
            crc_table[190] = 0x80;
            crc_table[191] = 0x41;
            crc_table[192] = 0x00;
            crc_table[193] = 0xC1;
            crc_table[194] = 0x81;
            crc_table[195] = 0x40;
            crc_table[196] = 0x01;
            crc_table[197] = 0xC0;
            crc_table[198] = 0x80;
            crc_table[199] = 0x41;
            crc_table[200] = 0x01;
            crc_table[201] = 0xC0;
            crc_table[202] = 0x80;
            crc_table[203] = 0x41;
            crc_table[204] = 0x00;
            crc_table[205] = 0xC1;
            crc_table[206] = 0x81;
            crc_table[207] = 0x40;
            crc_table[208] = 0x01;
            crc_table[209] = 0xC0;
            crc_table[210] = 0x80;
            crc_table[211] = 0x41;
            crc_table[212] = 0x00;
            crc_table[213] = 0xC1;
            crc_table[214] = 0x81;
            crc_table[215] = 0x40;
            crc_table[216] = 0x00;
            crc_table[217] = 0xC1;
            crc_table[218] = 0x81;
            crc_table[219] = 0x40;
            crc_table[220] = 0x01;
            crc_table[221] = 0xC0;
            crc_table[222] = 0x80;
            crc_table[223] = 0x41;
            crc_table[224] = 0x01;
            crc_table[225] = 0xC0;
            crc_table[226] = 0x80;
            crc_table[227] = 0x41;
            crc_table[228] = 0x00;
            crc_table[229] = 0xC1;
            crc_table[230] = 0x81;
            crc_table[231] = 0x40;
            crc_table[232] = 0x00;
            crc_table[233] = 0xC1;
            crc_table[234] = 0x81;
            crc_table[235] = 0x40;
            crc_table[236] = 0x01;
            crc_table[237] = 0xC0;
            crc_table[238] = 0x80;
            crc_table[239] = 0x41;
            crc_table[240] = 0x00;
            crc_table[241] = 0xC1;
            crc_table[242] = 0x81;
            crc_table[243] = 0x40;
            crc_table[244] = 0x01;
            crc_table[245] = 0xC0;
            crc_table[246] = 0x80;
            crc_table[247] = 0x41;
            crc_table[248] = 0x01;
            crc_table[249] = 0xC0;
            crc_table[250] = 0x80;
            crc_table[251] = 0x41;
            crc_table[252] = 0x00;
            crc_table[253] = 0xC1;
            crc_table[254] = 0x81;
            crc_table[255] = 0x40;
            // Entries 256 to 511 are read as crc_table[iCalIndex + 256] and become the next high
            // byte as they are, with no XOR.
            crc_table[256] = 0x00;
            crc_table[257] = 0xC0;
            crc_table[258] = 0xC1;
            crc_table[259] = 0x01;
            crc_table[260] = 0xC3;
            crc_table[261] = 0x03;
            crc_table[262] = 0x02;
            crc_table[263] = 0xC2;
            crc_table[264] = 0xC6;
            crc_table[265] = 0x06;
            crc_table[266] = 0x07;
            crc_table[267] = 0xC7;
            crc_table[268] = 0x05;
            crc_table[269] = 0xC5;
            crc_table[270] = 0xC4;
            crc_table[271] = 0x04;
            crc_table[272] = 0xCC;
            crc_table[273] = 0x0C;
            crc_table[274] = 0x0D;
            crc_table[275] = 0xCD;
            crc_table[276] = 0x0F;
            crc_table[277] = 0xCF;
            crc_table[278] = 0xCE;
            crc_table[279] = 0x0E;
            crc_table[280] = 0x0A;
            crc_table[281] = 0xCA;
            crc_table[282] = 0xCB;
            crc_table[283] = 0x0B;
            crc_table[284] = 0xC9;
            crc_table[285] = 0x09;
            crc_table[286] = 0x08;
            crc_table[287] = 0xC8;
            crc_table[288] = 0xD8;
            crc_table[289] = 0x18;
            crc_table[290] = 0x19;
            crc_table[291] = 0xD9;
            crc_table[292] = 0x1B;
            crc_table[293] = 0xDB;
            crc_table[294] = 0xDA;
            crc_table[295] = 0x1A;
            crc_table[296] = 0x1E;
            crc_table[297] = 0xDE;
            crc_table[298] = 0xDF;
            crc_table[299] = 0x1F;
            crc_table[300] = 0xDD;
            crc_table[301] = 0x1D;
            crc_table[302] = 0x1C;
            crc_table[303] = 0xDC;
            crc_table[304] = 0x14;
            crc_table[305] = 0xD4;
            crc_table[306] = 0xD5;
            crc_table[307] = 0x15;
            crc_table[308] = 0xD7;
            crc_table[309] = 0x17;
            crc_table[310] = 0x16;
            crc_table[311] = 0xD6;
            crc_table[312] = 0xD2;
            crc_table[313] = 0x12;
            crc_table[314] = 0x13;
            crc_table[315] = 0xD3;
            crc_table[316] = 0x11;
            crc_table[317] = 0xD1;
            crc_table[318] = 0xD0;
            crc_table[319] = 0x10;
            crc_table[320] = 0xF0;
            crc_table[321] = 0x30;
            crc_table[322] = 0x31;
            crc_table[323] = 0xF1;
            crc_table[324] = 0x33;
            crc_table[325] = 0xF3;
            crc_table[326] = 0xF2;
            crc_table[327] = 0x32;
            crc_table[328] = 0x36;
            crc_table[329] = 0xF6;
            crc_table[330] = 0xF7;
            crc_table[331] = 0x37;
            crc_table[332] = 0xF5;
            crc_table[333] = 0x35;
            crc_table[334] = 0x34;
            crc_table[335] = 0xF4;
            crc_table[336] = 0x3C;
            crc_table[337] = 0xFC;
            crc_table[338] = 0xFD;
            crc_table[339] = 0x3D;
            crc_table[340] = 0xFF;
            crc_table[341] = 0x3F;
            crc_table[342] = 0x3E;
            crc_table[343] = 0xFE;
            crc_table[344] = 0xFA;
            crc_table[345] = 0x3A;
            crc_table[346] = 0x3B;
            crc_table[347] = 0xFB;
            crc_table[348] = 0x39;
            crc_table[349] = 0xF9;
            crc_table[350] = 0xF8;
            crc_table[351] = 0x38;
            crc_table[352] = 0x28;
            crc_table[353] = 0xE8;
            crc_table[354] = 0xE9;
            crc_table[355] = 0x29;
            crc_table[356] = 0xEB;
            crc_table[357] = 0x2B;
            crc_table[358] = 0x2A;
            crc_table[359] = 0xEA;
            crc_table[360] = 0xEE;
            crc_table[361] = 0x2E;
            crc_table[362] = 0x2F;
            crc_table[363] = 0xEF;
            crc_table[364] = 0x2D;
            crc_table[365] = 0xED;
            crc_table[366] = 0xEC;
            crc_table[367] = 0x2C;
            crc_table[368] = 0xE4;
            crc_table[369] = 0x24;
            crc_table[370] = 0x25;
            crc_table[371] = 0xE5;
            crc_table[372] = 0x27;
            crc_table[373] = 0xE7;
            crc_table[374] = 0xE6;
            crc_table[375] = 0x26;
            crc_table[376] = 0x22;
            crc_table[377] = 0xE2;
            crc_table[378] = 0xE3;
            crc_table[379] = 0x23;
            crc_table[380] = 0xE1;
            crc_table[381] = 0x21;
            crc_table[382] = 0x20;
            crc_table[383] = 0xE0;
            crc_table[384] = 0xA0;
            crc_table[385] = 0x60;
            crc_table[386] = 0x61;
            crc_table[387] = 0xA1;
            crc_table[388] = 0x63;
            crc_table[389] = 0xA3;
            crc_table[390] = 0xA2;
            crc_table[391] = 0x62;
            crc_table[392] = 0x66;
            crc_table[393] = 0xA6;
            crc_table[394] = 0xA7;
            crc_table[395] = 0x67;
            crc_table[396] = 0xA5;
            crc_table[397] = 0x65;
            crc_table[398] = 0x64;
            crc_table[399] = 0xA4;
            crc_table[400] = 0x6C;
            crc_table[401] = 0xAC;
            crc_table[402] = 0xAD;
            crc_table[403] = 0x6D;
            crc_table[404] = 0xAF;
            crc_table[405] = 0x6F;
            crc_table[406] = 0x6E;
            crc_table[407] = 0xAE;
            crc_table[408] = 0xAA;
            crc_table[409] = 0x6A;
            crc_table[410] = 0x6B;
            crc_table[411] = 0xAB;
            crc_table[412] = 0x69;
            crc_table[413] = 0xA9;
            crc_table[414] = 0xA8;
            crc_table[415] = 0x68;
            crc_table[416] = 0x78;
            crc_table[417] = 0xB8;
            crc_table[418] = 0xB9;
            crc_table[419] = 0x79;
            crc_table[420] = 0xBB;
            crc_table[421] = 0x7B;
            crc_table[422] = 0x7A;
            crc_table[423] = 0xBA;
            crc_table[424] = 0xBE;
            crc_table[425] = 0x7E;
            crc_table[426] = 0x7F;
            crc_table[427] = 0xBF;
            crc_table[428] = 0x7D;
            crc_table[429] = 0xBD;
            crc_table[430] = 0xBC;
            crc_table[431] = 0x7C;
            crc_table[432] = 0xB4;
            crc_table[433] = 0x74;
            crc_table[434] = 0x75;
            crc_table[435] = 0xB5;
            crc_table[436] = 0x77;
            crc_table[437] = 0xB7;
            crc_table[438] = 0xB6;
            crc_table[439] = 0x76;
            crc_table[440] = 0x72;
            crc_table[441] = 0xB2;
            crc_table[442] = 0xB3;
            crc_table[443] = 0x73;
            crc_table[444] = 0xB1;
            crc_table[445] = 0x71;
            crc_table[446] = 0x70;
            crc_table[447] = 0xB0;
            crc_table[448] = 0x50;
            crc_table[449] = 0x90;
            crc_table[450] = 0x91;
            crc_table[451] = 0x51;
            crc_table[452] = 0x93;
            crc_table[453] = 0x53;
            crc_table[454] = 0x52;
            crc_table[455] = 0x92;
            crc_table[456] = 0x96;
            crc_table[457] = 0x56;
            crc_table[458] = 0x57;
            crc_table[459] = 0x97;
            crc_table[460] = 0x55;
            crc_table[461] = 0x95;
            crc_table[462] = 0x94;
            crc_table[463] = 0x54;
            crc_table[464] = 0x9C;
            crc_table[465] = 0x5C;
            crc_table[466] = 0x5D;
            crc_table[467] = 0x9D;
            crc_table[468] = 0x5F;
            crc_table[469] = 0x9F;
            crc_table[470] = 0x9E;
            crc_table[471] = 0x5E;
            crc_table[472] = 0x5A;
            crc_table[473] = 0x9A;
            crc_table[474] = 0x9B;
            crc_table[475] = 0x5B;
            crc_table[476] = 0x99;
            crc_table[477] = 0x59;
            crc_table[478] = 0x58;
            crc_table[479] = 0x98;
            crc_table[480] = 0x88;
            crc_table[481] = 0x48;
            crc_table[482] = 0x49;
            crc_table[483] = 0x89;
            crc_table[484] = 0x4B;
            crc_table[485] = 0x8B;
            crc_table[486] = 0x8A;
            crc_table[487] = 0x4A;
            crc_table[488] = 0x4E;
            crc_table[489] = 0x8E;
            crc_table[490] = 0x8F;
            crc_table[491] = 0x4F;
            crc_table[492] = 0x8D;
            crc_table[493] = 0x4D;
            crc_table[494] = 0x4C;
            crc_table[495] = 0x8C;
            crc_table[496] = 0x44;
            crc_table[497] = 0x84;
            crc_table[498] = 0x85;
            crc_table[499] = 0x45;
            crc_table[500] = 0x87;
            crc_table[501] = 0x47;
            crc_table[502] = 0x46;
            crc_table[503] = 0x86;
            crc_table[504] = 0x82;
            crc_table[505] = 0x42;
            crc_table[506] = 0x43;
            crc_table[507] = 0x83;
            crc_table[508] = 0x41;
            crc_table[509] = 0x81;
            crc_table[510] = 0x80;
            // Index 511 is the highest GetCrc16 can reach, since iCalIndex never exceeds 255.
            crc_table[511] = 0x40;
        }


        //CRC_TABLE_END

        public static int GetCrc16(byte[] modbusframe)
        {
            // i walks the frame in array order; iCalIndex is the table row chosen for the current
            // byte.
            int i, iCalIndex;
            // Both halves of the running value start at 0xFF. With an empty frame the loop never
            // runs, so the result is 0xFF * 256 + 0xFF = 65535.
            int iCrcHiByte = 0xFF;
            int iCrcLoByte = 0xFF;

            // Refills the shared table on every call, so the result never depends on whether an
            // earlier call has already filled it.
            CrcModbus();

            i = 0;
            // Each step uses the value left by the previous one, so the same bytes in another
            // order give a different result; a null frame throws NullReferenceException at Length.
            while ((i < modbusframe.Length))
            {
                // The running low byte and the frame byte are each below 256, so iCalIndex stays
                // in 0 to 255 and iCalIndex + 256 stays in 256 to 511, inside the table.
                iCalIndex = (iCrcLoByte ^ modbusframe[i]);
                // The new low byte is built from the old high byte, so this line must run before
                // the next line overwrites iCrcHiByte.
                iCrcLoByte = (iCrcHiByte ^ crc_table[iCalIndex]);
                // The high byte is replaced outright by the second-half entry for the same row.
                iCrcHiByte = crc_table[iCalIndex + 256];
                i++;
            }
            // Puts the running low byte in bits 8 to 15 and the running high byte in bits 0 to 7,
            // so the result is always 0 to 65535. Example: low 0x12 and high 0x34 give 0x1234,
            // which is 4660. Callers that split the result into two bytes need this order.
            return ((iCrcLoByte * 256) + iCrcHiByte);
        }

        /// <summary>
        ///  Calculate checksum of the data using checksum algorithm.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte CalculateLrc(byte[] data)
        {
            // Assign
            byte bChecksum = 0;

            // Compute
            foreach (byte bData in data)
            bChecksum += bData;

            // The loop's byte addition has already wrapped modulo 256. XOR with 0xFF and adding 1
            // negates it in two's complement, and the cast keeps the low byte. Example: data
            // {0x01, 0x02} sums to 0x03, 0x03 ^ 0xFF = 0xFC, plus 1 gives 0xFD, and 0x03 + 0xFD =
            // 0x100, which is 0 modulo 256. A sum of 0, including empty data, gives 0x100 and so
            // returns 0.
            bChecksum = (byte)((bChecksum ^ 0xff) + 1);
            return bChecksum;
        }

        /// <summary>
        /// Maps an address to a block number and an offset within that block, using back-to-back
        /// blocks of 10000 starting at 0: 0 to 9999 is block 0, 10000 to 19999 is block 1, and so
        /// on. Example: for 12345 the loop moves once to 10000 to 19999, so the result is [1,
        /// 2345].
        /// </summary>
        public static UInt16[] GetFileNoAndOffset(UInt16 usAddress)
        {
            // Index 0 receives the block number and index 1 the offset within that block.
            UInt16[] usArrFileValue = new UInt16[2];
            // usRecordNo is the step from one block's last address to the next block's first;
            // nthRecordNo is the block width.
            UInt16 usRecordNo = 1;
            UInt16 nthRecordNo = 10000;
            // Ints, so the bounds of the last block (60000 to 69999) do not overflow.
            int usInitialRecordNo = 0;
            // The inclusive bounds of the block being tested; each pass of the loop moves both up
            // by 10000.
            int usFinalRecordNo = 9999;

            int iFileNo = 0;

            // Ends for every UInt16 input: the largest, 65535, lies in block 6 (60000 to 69999),
            // so at most six passes move the bounds.
            while (true)
            {
                if (usAddress >= usInitialRecordNo && usAddress <= usFinalRecordNo)
                {
                    break;
                }
                // The next block starts one past the current end. This reads the old final value,
                // so it must run before the line that raises it.
                usInitialRecordNo = usFinalRecordNo + usRecordNo;
                usFinalRecordNo = usFinalRecordNo + nthRecordNo;
                // Counts the blocks passed over, which is the block number returned.
                iFileNo++;
            }

            // The address lies inside the block just found, so the offset is always 0 to 9999 and
            // the conversion to UInt16 below cannot overflow.
            int iOffsetValue = Convert.ToInt32(usAddress) - Convert.ToInt32(usInitialRecordNo);
            UInt16 usOffsetValue = Convert.ToUInt16(iOffsetValue);

            // At most 6, as the loop bound shows, so this conversion always fits.
            usArrFileValue[0] = Convert.ToUInt16(iFileNo);
            usArrFileValue[1] = usOffsetValue;

            return usArrFileValue;
        }

        /// <summary>
        /// Splits a register address by the per-file count in ModbusConstants using integer
        /// division, which drops the remainder. GetRecordNumber returns that remainder, so for a
        /// non-negative address, file number times the count plus record number gives back the
        /// address.
        /// </summary>
        public static UInt16 GetFileNumber(Int32 iRegisterAddress)
        {
            // In the default unchecked context, the cast to UInt16 keeps only the low 16 bits of a
            // quotient too large to fit.
            UInt16 usFileNumber =(UInt16) (iRegisterAddress / ModbusConstants.usNoOfRegisterPerFile);
            return usFileNumber;
        }

        /// <summary>
        /// Gives the position inside the file chosen by GetFileNumber; for a non-negative address
        /// it is always below the per-file count.
        /// </summary>
        public static UInt16 GetRecordNumber(Int32 iRegisterAddress)
        {
            UInt16 usRecordNumber = (UInt16)(iRegisterAddress % ModbusConstants.usNoOfRegisterPerFile);
            return usRecordNumber;
        }
    }
}
