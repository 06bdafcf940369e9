/*
 * Decodes fixed-width symbols one bit at a time through the range decoder, using a tree of
 * adaptive bit models indexed from 1, where each decoded bit selects child node 2m or 2m+1.
 */
namespace SevenZip.Compression.RangeCoder
{
    struct BitTreeDecoder
    {
        BitDecoder[] Models;
        int NumBitLevels;

        public BitTreeDecoder(int numBitLevels)
        {
            NumBitLevels = numBitLevels;
            // The array has 2^n slots; index 0 is never used because m starts at 1.
            Models = new BitDecoder[1 << numBitLevels];
        }

        public void Init()
        {
            for (uint i = 1; i < (1 << NumBitLevels); i++)
            {
                Models[i].Init();
            }
        }

        public uint Decode(Decoder rangeDecoder)
        {
            uint m = 1;
            for (int bitIndex = NumBitLevels; bitIndex > 0; bitIndex--)
            {
                // Reads the most significant bit first: for 3 levels and bits 1,1,0, m goes 1, 3,
                // 7, 14, and 14 - 8 returns 6.
                m = (m << 1) + Models[m].Decode(rangeDecoder);
            }
            return m - ((uint)1 << NumBitLevels);
        }

        public uint ReverseDecode(Decoder rangeDecoder)
        {
            uint m = 1;
            uint symbol = 0;            

            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                uint bit = Models[m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                // Bits are placed lowest first, so bits 1,1,0 give 3 here.
                symbol |= (bit << bitIndex);
            }

            return symbol;
        }

        public static uint ReverseDecode(BitDecoder[] Models, uint startIndex,
            Decoder rangeDecoder, int NumBitLevels)
        {
            uint m = 1;
            uint symbol = 0;

            for (int bitIndex = 0; bitIndex < NumBitLevels; bitIndex++)
            {
                uint bit = Models[startIndex + m].Decode(rangeDecoder);
                m <<= 1;
                m += bit;
                symbol |= (bit << bitIndex);
            }

            return symbol;
        }
    }
}
