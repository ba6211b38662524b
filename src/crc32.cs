/*
 * Computes a CRC over 32-bit words using the polynomial 0x04C11DB7, processing each word most
 * significant bit first. Start from reset() and pass each result back into calculate with the next
 * word. No final XOR is applied here.
 */
using System;

namespace pc_Configuration_Control
{
    class crc32
    {

        private static volatile crc32 instance;
        private static object syncRoot = new Object();
        public static crc32 Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new crc32();
                    }
                }

                return instance;
            }
        }
        private crc32()
        {

        }
        public uint reset()
        {
            // The initial register value, with all 32 bits set.
            uint Crc = 0xFFFFFFFF;
            return Crc;
        }

        public uint calculate(uint Crc, uint Data)
        {
            // The whole word is XORed in at once, then 32 shifts process its bits from most
            // significant down. Whenever the top bit is set, the polynomial is XORed in after the
            // shift.
            Crc ^= Data;
            for (int i = 0; i < 32; i++)
            {
                if ((Crc & 0x80000000) > 0)
                    Crc = (Crc << 1) ^ 0x04C11DB7;
                else
                    Crc = Crc << 1;
            }
            return (Crc);
        }
    }
}
