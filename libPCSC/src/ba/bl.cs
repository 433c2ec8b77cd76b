/*
 * Holds a fixed table of UTF-8 string bytes, unmasks it once when the type is first used, and
 * hands out slices of it as strings on demand. The static constructor builds the byte table and
 * the empty cache together. After that, each public accessor reads its own slot in the shared
 * cache and, on a miss, calls Decode with a fixed slot index, byte offset and byte length. The
 * slices run back to back from offset 0 to the end of the table, so the order of the accessors and
 * their lengths together fix where each string lives. Other code here, such as CommandArgs, calls
 * these accessors for its segment prefixes and default values.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ba
{
    /// <summary>
    /// The layout attribute only governs instance fields, and this class declares none, so it does
    /// not change how the static table or cache are stored.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class bl
    {
        /// <summary>
        /// Holds masked bytes only until the static constructor's loop finishes; from then on it
        /// holds UTF-8 text that Decode slices. Cached strings are returned without reading this
        /// array again, so a later change to it would affect only slots not yet decoded.
        /// </summary>
        internal static byte[] data;

        /// <summary>
        /// One slot per accessor, indexed 0 to 129; a null slot means that string has not been
        /// built yet. Slots are filled lazily and never cleared. If two threads miss the same slot
        /// at once, both decode the same bytes and the later store replaces the earlier one with an
        /// equal string.
        /// </summary>
        internal static string[] cache;

        /// <summary>
        /// Turns length bytes starting at offset into a string, stores it in cache[index] and
        /// returns it, so the accessor's null-coalescing check finds it on the next call. Offset
        /// and length count bytes, not characters: a character that UTF-8 encodes in two or three
        /// bytes uses that many bytes of the length.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            // An offset and length that run past the 2043-byte table make GetString throw
            // ArgumentOutOfRangeException before anything is cached, so the accessor would throw
            // again on every call.
            string text = Encoding.UTF8.GetString(data, offset, length);
            // The index must be the same slot the calling accessor reads. With a mismatched index,
            // that accessor would keep missing, and another accessor's slot would be filled from
            // the wrong slice.
            cache[index] = text;
            return text;
        }

        /// <summary>
        /// Runs once, before any member of bl is first used, so every accessor sees the unmasked
        /// table. Creating the cache here as well means Decode never stores into a null array.
        /// </summary>
        static bl()
        {
            // 130 slots, one per accessor, from A in slot 0 through Bm in slot 129.
            cache = new string[130];
            // 2043 bytes, exactly the sum of all slice lengths, since the last slice (Bm) starts
            // at 2027 and is 16 bytes long.
            data = new byte[2043]
            {
                255, 197, 201, 203, 194, 202, 140, 217, 205, 131,
                195, 206, 200, 209, 193, 215, 206, 155, 250, 208,
                202, 236, 200, 207, 219, 221, 215, 145, 193, 222,
                192, 221, 170, 231, 237, 231, 233, 251, 228, 173,
                191, 163, 160, 232, 232, 243, 235, 165, 251, 187,
                160, 180, 252, 246, 232, 189, 231, 253, 227, 248,
                241, 249, 241, 241, 202, 130, 134, 157, 139, 136,
                137, 159, 194, 138, 142, 149, 137, 199, 133, 197,
                203, 205, 213, 155, 151, 139, 220, 148, 156, 135,
                149, 150, 147, 133, 212, 156, 164, 191, 167, 233,
                175, 239, 253, 251, 239, 161, 169, 181, 230, 178,
                170, 182, 179, 188, 182, 188, 186, 255, 181, 179,
                166, 182, 183, 180, 164, 247, 189, 187, 94, 68,
                8, 72, 14, 28, 30, 0, 64, 74, 84, 1,
                79, 73, 80, 64, 93, 94, 74, 25, 87, 81,
                72, 82, 18, 82, 16, 2, 4, 26, 86, 92,
                126, 43, 125, 103, 125, 102, 107, 99, 103, 103,
                32, 104, 104, 115, 97, 98, 127, 105, 56, 112,
                112, 107, 115, 61, 115, 51, 38, 37, 59, 117,
                125, 97, 74, 2, 6, 29, 11, 8, 9, 31,
                66, 10, 14, 21, 9, 71, 5, 69, 76, 79,
                85, 27, 23, 11, 92, 8, 28, 0, 25, 22,
                24, 18, 16, 85, 35, 37, 60, 44, 41, 42,
                62, 124, 114, 22, 46, 32, 36, 43, 33, 101,
                46, 52, 120, 48, 48, 60, 46, 56, 63, 54,
                62, 37, 118, 21, 61, 33, 249, 223, 218, 192,
                192, 200, 140, 218, 203, 215, 200, 129, 202, 194,
                202, 194, 206, 211, 152, 132, 158, 145, 156, 233,
                218, 214, 144, 220, 215, 207, 221, 216, 255, 230,
                168, 229, 235, 225, 235, 249, 234, 163, 230, 238,
                244, 167, 240, 237, 243, 232, 184, 246, 238, 250,
                238, 252, 230, 250, 255, 255, 182, 254, 231, 181,
                220, 223, 197, 139, 135, 155, 159, 184, 140, 130,
                130, 141, 131, 199, 144, 138, 218, 146, 150, 154,
                140, 154, 145, 152, 156, 135, 208, 179, 159, 131,
                167, 129, 184, 162, 166, 174, 224, 239, 236, 132,
                182, 227, 169, 178, 230, 166, 168, 183, 191, 186,
                188, 160, 254, 190, 168, 253, 191, 178, 168, 184,
                187, 162, 185, 245, 92, 74, 68, 92, 75, 15,
                4, 76, 78, 79, 0, 16, 1, 84, 13, 112,
                84, 90, 90, 85, 91, 31, 72, 82, 18, 87,
                85, 82, 68, 82, 89, 80, 100, 127, 40, 75,
                103, 123, 95, 121, 112, 106, 110, 102, 38, 112,
                109, 113, 114, 59, 116, 124, 112, 120, 104, 117,
                50, 46, 48, 68, 120, 118, 118, 121, 15, 75,
                28, 6, 78, 11, 9, 14, 16, 6, 13, 4,
                8, 19, 68, 39, 19, 15, 43, 13, 12, 22,
                18, 26, 92, 83, 80, 56, 2, 87, 29, 6,
                106, 42, 36, 59, 43, 46, 40, 52, 98, 34,
                52, 97, 43, 46, 42, 44, 55, 46, 53, 121,
                40, 62, 48, 40, 55, 115, 120, 48, 58, 59,
                116, 101, 141, 216, 129, 241, 156, 252, 195, 203,
                214, 212, 193, 211, 195, 251, 233, 204, 217, 201,
                215, 202, 209, 217, 200, 225, 229, 218, 222, 213,
                217, 192, 199, 233, 201, 254, 250, 251, 235, 225,
                248, 219, 231, 241, 243, 232, 233, 233, 216, 213,
                245, 247, 241, 250, 247, 250, 239, 193, 193, 234,
                227, 229, 243, 250, 209, 251, 139, 137, 132, 140,
                162, 186, 173, 174, 141, 150, 140, 133, 198, 137,
                139, 145, 218, 156, 157, 141, 222, 143, 142, 146,
                145, 150, 131, 130, 214, 131, 155, 158, 175, 165,
                230, 233, 238, 152, 165, 163, 241, 241, 224, 132,
                180, 181, 171, 183, 250, 152, 183, 189, 187, 229,
                252, 136, 188, 178, 178, 189, 179, 247, 160, 186,
                10, 79, 77, 93, 75, 93, 65, 68, 76, 70,
                0, 85, 78, 66, 4, 70, 79, 73, 74, 92,
                80, 75, 28, 88, 94, 86, 70, 80, 66, 94,
                91, 91, 36, 70, 103, 103, 97, 33, 94, 120,
                108, 119, 105, 108, 99, 82, 106, 110, 116, 116,
                111, 119, 62, 126, 104, 105, 96, 122, 114, 100,
                98, 114, 59, 113, 15, 24, 11, 27, 7, 31,
                24, 4, 13, 13, 78, 7, 20, 10, 7, 4,
                8, 31, 21, 24, 16, 30, 27, 24, 0, 63,
                31, 22, 17, 30, 26, 18, 100, 51, 37, 37,
                0, 46, 33, 40, 14, 44, 39, 7, 47, 43,
                33, 1, 63, 40, 59, 43, 55, 47, 40, 52,
                61, 61, 28, 62, 49, 27, 49, 35, 207, 199,
                198, 198, 194, 192, 203, 200, 208, 209, 207, 211,
                209, 198, 214, 203, 211, 213, 223, 221, 219, 221,
                201, 218, 219, 221, 214, 222, 215, 219, 216, 197,
                233, 248, 235, 197, 225, 232, 235, 228, 236, 228,
                236, 232, 228, 215, 199, 214, 217, 181, 252, 245,
                242, 243, 245, 255, 193, 254, 241, 227, 226, 212,
                245, 231, 142, 197, 140, 133, 130, 194, 225, 231,
                194, 207, 192, 178, 131, 137, 128, 223, 218, 191,
                157, 155, 139, 152, 185, 143, 128, 156, 130, 184,
                152, 145, 155, 162, 171, 185, 166, 160, 160, 168,
                141, 161, 174, 224, 237, 236, 235, 234, 233, 232,
                247, 246, 245, 244, 243, 242, 241, 240, 255, 254,
                253, 252, 251, 250, 249, 248, 7, 6, 5, 4,
                3, 2, 1, 0, 15, 14, 13, 12, 11, 10,
                9, 8, 23, 22, 21, 20, 19, 18, 17, 16,
                31, 30, 29, 28, 27, 26, 25, 24, 39, 38,
                37, 36, 35, 34, 33, 32, 47, 46, 45, 44,
                43, 42, 41, 40, 55, 54, 53, 52, 51, 50,
                49, 48, 63, 62, 61, 49, 77, 74, 52, 47,
                74, 57, 13, 26, 27, 3, 24, 87, 66, 67,
                80, 25, 62, 95, 109, 95, 82, 82, 66, 37,
                34, 64, 44, 19, 34, 76, 44, 63, 25, 3,
                29, 19, 35, 40, 41, 61, 39, 32, 34, 25,
                39, 47, 37, 50, 35, 36, 100, 1, 19, 9,
                29, 26, 10, 127, 49, 52, 49, 33, 63, 2,
                18, 119, 116, 22, 203, 217, 204, 251, 203, 206,
                200, 200, 208, 134, 133, 132, 153, 198, 199, 209,
                211, 212, 214, 132, 208, 218, 203, 130, 211, 208,
                196, 216, 217, 217, 137, 214, 230, 228, 251, 236,
                168, 230, 232, 176, 189, 226, 227, 245, 239, 232,
                234, 184, 252, 254, 236, 250, 246, 185, 245, 249,
                175, 181, 226, 240, 230, 243, 225, 168, 213, 138,
                139, 157, 135, 128, 130, 208, 140, 134, 151, 199,
                143, 131, 217, 218, 155, 152, 140, 144, 145, 145,
                193, 158, 157, 158, 157, 144, 152, 147, 210, 156,
                174, 246, 238, 173, 175, 171, 241, 235, 161, 162,
                176, 165, 179, 250, 172, 177, 174, 171, 171, 227,
                241, 240, 180, 169, 166, 163, 234, 254, 249, 158,
                144, 150, 107, 123, 108, 124, 106, 110, 104, 101,
                99, 112, 104, 1, 111, 73, 74, 64, 72, 27,
                125, 65, 93, 90, 76, 73, 91, 92, 94, 11,
                22, 113, 117, 97, 75, 71, 50, 41, 79, 97,
                44, 104, 99, 113, 108, 104, 99, 117, 36, 117,
                127, 117, 124, 112, 112, 120, 60, 120, 106, 112,
                117, 97, 98, 126, 123, 123, 74, 13, 26, 6,
                3, 79, 25, 3, 15, 2, 14, 0, 1, 2,
                0, 69, 25, 20, 28, 28, 94, 8, 29, 14,
                82, 30, 25, 2, 5, 18, 16, 85, 43, 37,
                44, 105, 58, 39, 57, 62, 98, 45, 47, 53,
                102, 51, 44, 55, 53, 44, 54, 121, 118, 118,
                25, 51, 38, 54, 34, 56, 56, 48, 116, 123,
                132, 133, 250, 204, 218, 218, 222, 195, 199, 199,
                128, 233, 199, 201, 192, 201, 223, 129, 251, 214,
                208, 203, 217, 197, 198, 147, 138, 145, 150, 249,
                219, 149, 216, 238, 233, 237, 235, 253, 255, 173,
                225, 236, 238, 239, 227, 228, 240, 224, 254, 187,
                185, 185, 204, 250, 253, 249, 247, 225, 176, 215,
                249, 226, 250, 241, 184, 142, 137, 141, 139, 157,
                214, 205, 176, 134, 129, 133, 131, 149, 196, 163,
                149, 142, 150, 157, 196, 223, 160, 161, 205, 163,
                158, 161, 201, 171, 186, 186, 158, 130, 142, 128,
                141, 142, 152, 132, 141, 141, 146, 164, 167, 163,
                161, 183, 250, 225, 248, 154, 191, 173, 184, 149,
                179, 189, 180, 189, 179, 247, 238, 245, 110, 74,
                92, 72, 14, 21, 12, 13, 119, 77, 75, 79,
                73, 80, 74, 5, 115, 116, 24, 105, 76, 80,
                72, 82, 81, 92, 92, 16, 23, 101, 81, 65,
                36, 43, 50, 41, 74, 102, 127, 125, 109, 112,
                105, 117, 111, 104, 106, 37, 32, 59, 78, 40,
                90, 126, 104, 124, 50, 117, 121, 125, 115, 55,
                114, 122, 31, 5, 12, 73, 79, 43, 13, 25,
                3, 67, 6, 8, 10, 2, 68, 10, 10, 30,
                22, 89, 9, 13, 21, 9, 23, 83, 3, 4,
                21, 20, 17, 6, 44, 62, 36, 104, 29, 59,
                45, 57, 55, 48, 96, 39, 47, 43, 33, 101,
                60, 52, 45, 55, 58, 127, 125, 14, 38, 50,
                36, 36, 37, 119, 50, 60, 198, 206, 136, 198,
                222, 202, 194, 141, 213, 209, 201, 213, 195, 135,
                215, 208, 217, 216, 221, 202, 216, 202, 208, 156,
                244, 242, 228, 130, 132, 241, 245, 225, 217, 207,
                215, 221, 205, 192, 223, 223, 231, 238, 239, 247,
                231, 229, 232, 224, 186, 200, 220, 198, 202, 220,
                211, 206, 178, 245, 255, 228, 248, 243, 181, 214,
                133, 133, 156, 136, 135, 129, 133, 131, 133, 195,
                134, 136, 138, 130, 151, 197, 137, 142, 155, 154,
                155, 140, 143, 220, 188, 156, 208, 146, 153, 154,
                132, 148, 190, 162, 170, 165, 171, 239, 168, 191,
                171, 181, 165, 225, 160, 168, 177, 171, 190, 250,
                143, 171, 183, 171, 185, 253, 176, 191, 191, 178,
                189, 247, 178, 180, 67, 71, 77, 77, 20, 15,
                98, 66, 2, 71, 65, 85, 71, 112, 86, 76,
                78, 94, 24, 91, 82, 80, 95, 86, 18, 85,
                81, 88, 90, 82, 80, 15, 42, 111, 105, 125,
                111, 47, 207, 187, 103, 109, 32, 104, 104, 113,
                101, 105, 115, 127, 86, 118, 105, 63, 117, 58,
                127, 51, 103, 99, 127, 99, 125, 123, 13, 37,
                7, 30, 78, 6, 75, 0, 66, 17, 5, 0,
                2, 14, 10, 2, 57, 26, 22, 89, 12, 26,
                29, 25, 72, 83, 32, 30, 5, 30, 0, 28,
                37, 37, 114, 105, 28, 42, 45, 41, 98, 33,
                44, 46, 37, 44, 100, 35, 59, 50, 52, 60,
                58, 101, 124, 14, 38, 54, 32, 113, 53, 54,
                38, 49, 216, 206, 219, 217, 193, 193, 223, 200,
                130, 197, 193, 200, 202, 194, 192, 159, 154, 201,
                221, 216, 218, 159, 222, 209, 221, 208, 219, 145,
                216, 216, 148, 199, 239, 248, 253, 229, 250, 237,
                216, 232, 239, 243, 174, 237, 227, 233, 190, 169,
                186, 249, 204, 252, 243, 239, 199, 173, 207, 169,
                176, 189, 182, 245, 192, 240, 135, 155, 179, 216,
                179, 213, 204, 142, 131, 145, 132, 147, 131, 148,
                148, 138, 148, 136, 157, 217, 152, 158, 149, 145,
                151, 151, 164, 131, 151, 153, 135, 152, 163, 191,
                147, 249, 147, 239, 225, 243, 226, 180, 178, 168,
                178, 162, 144, 183, 187, 181, 171, 180, 183, 171,
                135, 236, 143, 243, 253, 239, 246, 165, 177, 166,
                90, 68, 70, 90, 75, 123, 94, 76, 76, 80,
                77, 72, 82, 124, 22, 120, 26, 22, 6, 25,
                76, 90, 93, 89, 109, 71, 83, 94, 69, 7,
                5, 27, 110, 106, 124, 86, 122, 108, 99, 126,
                50, 51, 46, 101, 103, 115, 82, 54, 53, 94,
                123, 113, 113, 63, 114, 114, 102, 51, 127, 122,
                82, 118, 96, 116, 74, 31, 7, 6, 78, 3,
                3, 3, 5, 76, 33, 17, 22, 11, 13, 6,
                27, 15, 17, 22, 16, 12, 83, 46, 11, 0,
                4, 20, 27, 88, 33, 6, 47, 57, 59, 102,
                24, 32, 32, 56, 47, 38, 51, 118, 117, 112,
                119, 115, 105, 109, 110, 110, 109, 105, 101, 115,
                54, 50, 36
            };
            // Unmasks every byte in place by XOR with its own position and the constant 0xAA.
            // Because XOR is its own inverse, running this loop a second time would restore the
            // masked values, so it must run exactly once.
            for (int i = 0; i < data.Length; i++)
            {
                // The expression is computed as an int and the cast keeps only the low 8 bits. So
                // the position's effect repeats every 256 bytes: byte 3 is XORed with 3 ^ 0xAA =
                // 0xA9, and byte 259 gets the same 0xA9. For i = 300 (0x12C), i ^ 0xAA = 0x186;
                // the bit above 0xFF survives the XOR with a byte and is dropped by the cast.
                data[i] = (byte)(data[i] ^ i ^ 0xAA);
            }
        }

        public static string A()
        {
            // Every accessor follows this pattern: return the cached slot if it is set, otherwise
            // decode a fixed slice. A covers bytes 0 to 41 (offset 0, length 42).
            return cache[0] ?? Decode(0, 0, 42);
        }

        public static string a()
        {
            // Starts at 42 because A ends there. Each offset is the previous offset plus the
            // previous length, so changing one length shifts every later slice.
            return cache[1] ?? Decode(1, 42, 30);
        }

        public static string B()
        {
            // 72 = 42 + 30, continuing the back-to-back run of slices.
            return cache[2] ?? Decode(2, 72, 22);
        }

        public static string b()
        {
            return cache[3] ?? Decode(3, 94, 31);
        }

        public static string C()
        {
            return cache[4] ?? Decode(4, 125, 22);
        }

        public static string c()
        {
            return cache[5] ?? Decode(5, 147, 31);
        }

        public static string D()
        {
            return cache[6] ?? Decode(6, 178, 22);
        }

        public static string d()
        {
            return cache[7] ?? Decode(7, 200, 31);
        }

        public static string E()
        {
            // A one-byte slice at 231, right after d's 200 + 31.
            return cache[8] ?? Decode(8, 231, 1);
        }

        public static string e()
        {
            // Another single byte, at 232, so F begins at 233.
            return cache[9] ?? Decode(9, 232, 1);
        }

        public static string F()
        {
            return cache[10] ?? Decode(10, 233, 44);
        }

        public static string f()
        {
            return cache[11] ?? Decode(11, 277, 50);
        }

        public static string G()
        {
            // 72 bytes from 327 to 398, directly after f's 277 + 50.
            return cache[12] ?? Decode(12, 327, 72);
        }

        public static string g()
        {
            return cache[13] ?? Decode(13, 399, 44);
        }

        public static string H()
        {
            // 443 = 399 + 44, following g; this slice ends at byte 514.
            return cache[14] ?? Decode(14, 443, 72);
        }

        public static string h()
        {
            // Length 0, so GetString reads no bytes here. The offset 515 is also I's start,
            // because this slice adds nothing to the running position.
            return cache[15] ?? Decode(15, 515, 0);
        }

        public static string I()
        {
            // Starts at 515 like h, since 515 + 0 = 515. The two keep separate cache slots, 15 and
            // 16, even though their slices begin at the same byte.
            return cache[16] ?? Decode(16, 515, 2);
        }

        public static string i()
        {
            return cache[17] ?? Decode(17, 517, 57);
        }

        public static string J()
        {
            // 574 = 517 + 57, after i's slice, and this slice's 9 bytes end at 582.
            return cache[18] ?? Decode(18, 574, 9);
        }

        public static string j()
        {
            return cache[19] ?? Decode(19, 583, 48);
        }

        public static string K()
        {
            // 631 = 583 + 48, following j.
            return cache[20] ?? Decode(20, 631, 42);
        }

        public static string k()
        {
            return cache[21] ?? Decode(21, 673, 12);
        }

        public static string L()
        {
            return cache[22] ?? Decode(22, 685, 30);
        }

        public static string l()
        {
            return cache[23] ?? Decode(23, 715, 14);
        }

        public static string M()
        {
            return cache[24] ?? Decode(24, 729, 11);
        }

        public static string m()
        {
            return cache[25] ?? Decode(25, 740, 4);
        }

        public static string N()
        {
            return cache[26] ?? Decode(26, 744, 7);
        }

        public static string n()
        {
            return cache[27] ?? Decode(27, 751, 11);
        }

        public static string O()
        {
            return cache[28] ?? Decode(28, 762, 8);
        }

        public static string o()
        {
            return cache[29] ?? Decode(29, 770, 5);
        }

        public static string P()
        {
            return cache[30] ?? Decode(30, 775, 5);
        }

        public static string p()
        {
            return cache[31] ?? Decode(31, 780, 7);
        }

        public static string Q()
        {
            return cache[32] ?? Decode(32, 787, 5);
        }

        public static string q()
        {
            return cache[33] ?? Decode(33, 792, 4);
        }

        public static string R()
        {
            return cache[34] ?? Decode(34, 796, 3);
        }

        public static string r()
        {
            return cache[35] ?? Decode(35, 799, 11);
        }

        public static string S()
        {
            return cache[36] ?? Decode(36, 810, 11);
        }

        public static string s()
        {
            return cache[37] ?? Decode(37, 821, 16);
        }

        public static string T()
        {
            // A one-byte slice at 837, right after s's 821 + 16.
            return cache[38] ?? Decode(38, 837, 1);
        }

        public static string t()
        {
            return cache[39] ?? Decode(39, 838, 2);
        }

        public static string U()
        {
            return cache[40] ?? Decode(40, 840, 3);
        }

        public static string u()
        {
            return cache[41] ?? Decode(41, 843, 6);
        }

        public static string V()
        {
            return cache[42] ?? Decode(42, 849, 5);
        }

        public static string v()
        {
            return cache[43] ?? Decode(43, 854, 5);
        }

        public static string W()
        {
            return cache[44] ?? Decode(44, 859, 4);
        }

        public static string w()
        {
            return cache[45] ?? Decode(45, 863, 7);
        }

        public static string X()
        {
            return cache[46] ?? Decode(46, 870, 3);
        }

        public static string x()
        {
            // 82 bytes from 873 to 954, followed by the single-byte slices of Y and y at 955 and
            // 956.
            return cache[47] ?? Decode(47, 873, 82);
        }

        public static string Y()
        {
            return cache[48] ?? Decode(48, 955, 1);
        }

        public static string y()
        {
            return cache[49] ?? Decode(49, 956, 1);
        }

        public static string Z()
        {
            return cache[50] ?? Decode(50, 957, 4);
        }

        public static string z()
        {
            return cache[51] ?? Decode(51, 961, 8);
        }

        public static string aA()
        {
            // Two-letter names begin here after z. The slot number still goes up by one per
            // accessor, so the slot equals the accessor's position in this list.
            return cache[52] ?? Decode(52, 969, 3);
        }

        public static string aa()
        {
            return cache[53] ?? Decode(53, 972, 2);
        }

        public static string aB()
        {
            return cache[54] ?? Decode(54, 974, 1);
        }

        public static string ab()
        {
            return cache[55] ?? Decode(55, 975, 1);
        }

        public static string aC()
        {
            return cache[56] ?? Decode(56, 976, 3);
        }

        public static string ac()
        {
            // 20 bytes starting at 979 = 976 + 3, after aC.
            return cache[57] ?? Decode(57, 979, 20);
        }

        public static string aD()
        {
            return cache[58] ?? Decode(58, 999, 23);
        }

        public static string ad()
        {
            return cache[59] ?? Decode(59, 1022, 11);
        }

        public static string aE()
        {
            // 1033 = 1022 + 11, following ad.
            return cache[60] ?? Decode(60, 1033, 3);
        }

        public static string ae()
        {
            return cache[61] ?? Decode(61, 1036, 11);
        }

        public static string aF()
        {
            return cache[62] ?? Decode(62, 1047, 17);
        }

        public static string af()
        {
            return cache[63] ?? Decode(63, 1064, 17);
        }

        public static string aG()
        {
            return cache[64] ?? Decode(64, 1081, 7);
        }

        public static string ag()
        {
            return cache[65] ?? Decode(65, 1088, 15);
        }

        public static string aH()
        {
            return cache[66] ?? Decode(66, 1103, 19);
        }

        public static string ah()
        {
            return cache[67] ?? Decode(67, 1122, 5);
        }

        public static string aI()
        {
            return cache[68] ?? Decode(68, 1127, 7);
        }

        public static string ai()
        {
            return cache[69] ?? Decode(69, 1134, 8);
        }

        public static string aJ()
        {
            return cache[70] ?? Decode(70, 1142, 7);
        }

        public static string aj()
        {
            // A 2-byte slice. CommandArgs compares upper-cased segments against it as a prefix and
            // then drops 3 characters, one more than these 2 bytes.
            return cache[71] ?? Decode(71, 1149, 2);
        }

        public static string aK()
        {
            // A 5-byte slice used by CommandArgs as a segment prefix, after which it drops 6
            // characters.
            return cache[72] ?? Decode(72, 1151, 5);
        }

        public static string ak()
        {
            // A 3-byte slice used by CommandArgs as a segment prefix, after which it drops 4
            // characters.
            return cache[73] ?? Decode(73, 1156, 3);
        }

        public static string aL()
        {
            // A 4-byte slice used by CommandArgs as a segment prefix, after which it drops 5
            // characters.
            return cache[74] ?? Decode(74, 1159, 4);
        }

        public static string al()
        {
            return cache[75] ?? Decode(75, 1163, 18);
        }

        public static string aM()
        {
            // The longest slice in the table, 88 bytes from 1181 to 1268.
            return cache[76] ?? Decode(76, 1181, 88);
        }

        public static string am()
        {
            // A single byte at 1269, right after aM's 1181 + 88.
            return cache[77] ?? Decode(77, 1269, 1);
        }

        public static string aN()
        {
            return cache[78] ?? Decode(78, 1270, 12);
        }

        public static string an()
        {
            return cache[79] ?? Decode(79, 1282, 16);
        }

        public static string aO()
        {
            return cache[80] ?? Decode(80, 1298, 10);
        }

        public static string ao()
        {
            return cache[81] ?? Decode(81, 1308, 23);
        }

        public static string aP()
        {
            return cache[82] ?? Decode(82, 1331, 13);
        }

        public static string ap()
        {
            return cache[83] ?? Decode(83, 1344, 8);
        }

        public static string aQ()
        {
            return cache[84] ?? Decode(84, 1352, 14);
        }

        public static string aq()
        {
            return cache[85] ?? Decode(85, 1366, 20);
        }

        public static string aR()
        {
            return cache[86] ?? Decode(86, 1386, 9);
        }

        public static string ar()
        {
            return cache[87] ?? Decode(87, 1395, 13);
        }

        public static string aS()
        {
            return cache[88] ?? Decode(88, 1408, 7);
        }

        public static string @as()
        {
            // "as" is a C# keyword, so the @ prefix is needed to use it as a method name, and
            // callers must write bl.@as().
            return cache[89] ?? Decode(89, 1415, 22);
        }

        public static string aT()
        {
            return cache[90] ?? Decode(90, 1437, 7);
        }

        public static string at()
        {
            return cache[91] ?? Decode(91, 1444, 14);
        }

        public static string aU()
        {
            // Two bytes at 1458 = 1444 + 14, after at.
            return cache[92] ?? Decode(92, 1458, 2);
        }

        public static string au()
        {
            return cache[93] ?? Decode(93, 1460, 17);
        }

        public static string aV()
        {
            return cache[94] ?? Decode(94, 1477, 31);
        }

        public static string av()
        {
            return cache[95] ?? Decode(95, 1508, 19);
        }

        public static string aW()
        {
            return cache[96] ?? Decode(96, 1527, 33);
        }

        public static string aw()
        {
            return cache[97] ?? Decode(97, 1560, 5);
        }

        public static string aX()
        {
            return cache[98] ?? Decode(98, 1565, 3);
        }

        public static string ax()
        {
            return cache[99] ?? Decode(99, 1568, 7);
        }

        public static string aY()
        {
            // From here the slices are 24, 25, 26 and 27 bytes long, so each starts one byte
            // further past its predecessor than the last: 1575, 1599, 1624, 1650.
            return cache[100] ?? Decode(100, 1575, 24);
        }

        public static string ay()
        {
            return cache[101] ?? Decode(101, 1599, 25);
        }

        public static string aZ()
        {
            return cache[102] ?? Decode(102, 1624, 26);
        }

        public static string az()
        {
            return cache[103] ?? Decode(103, 1650, 27);
        }

        public static string BA()
        {
            // Names switch to a B prefix after az, and slot numbering continues at 104. The offset
            // 1677 = 1650 + 27.
            return cache[104] ?? Decode(104, 1677, 37);
        }

        public static string Ba()
        {
            return cache[105] ?? Decode(105, 1714, 15);
        }

        public static string BB()
        {
            return cache[106] ?? Decode(106, 1729, 15);
        }

        public static string Bb()
        {
            return cache[107] ?? Decode(107, 1744, 10);
        }

        public static string BC()
        {
            return cache[108] ?? Decode(108, 1754, 10);
        }

        public static string Bc()
        {
            return cache[109] ?? Decode(109, 1764, 19);
        }

        public static string BD()
        {
            return cache[110] ?? Decode(110, 1783, 5);
        }

        public static string Bd()
        {
            // 41 bytes from 1788 to 1828, so BE starts at 1829.
            return cache[111] ?? Decode(111, 1788, 41);
        }

        public static string BE()
        {
            return cache[112] ?? Decode(112, 1829, 10);
        }

        public static string Be()
        {
            return cache[113] ?? Decode(113, 1839, 12);
        }

        public static string BF()
        {
            return cache[114] ?? Decode(114, 1851, 12);
        }

        public static string Bf()
        {
            return cache[115] ?? Decode(115, 1863, 19);
        }

        public static string BG()
        {
            // 1882 = 1863 + 19, after Bf.
            return cache[116] ?? Decode(116, 1882, 20);
        }

        public static string Bg()
        {
            return cache[117] ?? Decode(117, 1902, 23);
        }

        public static string BH()
        {
            return cache[118] ?? Decode(118, 1925, 19);
        }

        public static string Bh()
        {
            return cache[119] ?? Decode(119, 1944, 11);
        }

        public static string BI()
        {
            return cache[120] ?? Decode(120, 1955, 11);
        }

        public static string Bi()
        {
            return cache[121] ?? Decode(121, 1966, 2);
        }

        public static string BJ()
        {
            // A single byte at 1968, after Bi's two bytes at 1966 and 1967.
            return cache[122] ?? Decode(122, 1968, 1);
        }

        public static string Bj()
        {
            return cache[123] ?? Decode(123, 1969, 11);
        }

        public static string BK()
        {
            // 1980 = 1969 + 11, following Bj.
            return cache[124] ?? Decode(124, 1980, 13);
        }

        public static string Bk()
        {
            return cache[125] ?? Decode(125, 1993, 13);
        }

        public static string BL()
        {
            return cache[126] ?? Decode(126, 2006, 7);
        }

        public static string Bl()
        {
            return cache[127] ?? Decode(127, 2013, 6);
        }

        public static string BM()
        {
            // 2019 = 2013 + 6, after Bl.
            return cache[128] ?? Decode(128, 2019, 8);
        }

        public static string Bm()
        {
            // The last slice: 2027 + 16 = 2043 = data.Length, so the slices cover the table with
            // no gap and no overlap. A longer length here would make GetString throw.
            return cache[129] ?? Decode(129, 2027, 16);
        }
    }
}
