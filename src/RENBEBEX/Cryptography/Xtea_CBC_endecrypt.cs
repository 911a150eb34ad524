/*
 * Encrypts or decrypts an address range of a Memory image in place with XTEA in a chained mode,
 * one 64-bit block at a time. CryptEntry describes the range. tsXteaCBCEntry reads two 32-bit
 * values per block through Memory's endian-aware helpers, hands them to xtea together with a
 * chaining value, and writes the result back. To get the data back, decryption must use the same
 * key, initvector, range, WordSize and endianType as encryption.
 */
using System;
using CommBrake;

namespace RENBEBEX.Cryptography
{
    abstract class CryptEntry
    {
        public abstract string name { get; }
        /// <summary>
        /// startAddr and size count Memory entries, which are not bytes when WordSize is 2.
        /// </summary>
        public UInt32 startAddr;
        public UInt32 size;
        public bool encrypt = true;
        public abstract void EncryptRange(Memory memory);
        public abstract void DecryptRange(Memory memory);
    }
    class tsXteaCBCEntry : CryptEntry
    {
        public override string name
        {
            get { return "Xtea-CBC"; }
        }
        public UInt32[] key = new UInt32[4];
        public UInt32[] initvector = new UInt32[2];
        /// <summary>
        /// Each block is XORed with the chaining value v0 before enciphering, and v0 then absorbs
        /// the ciphertext by XOR, so it holds initvector XOR all ciphertext blocks so far. A block
        /// covers 8 entries with WordSize 1 and 4 with WordSize 2.
        /// </summary>
        public override void EncryptRange(Memory memory)
        {
            UInt32[] v = new UInt32[2];
            // A copy, so that initvector is the same at the start of the next call.
            UInt32[] v0 = (UInt32[])initvector.Clone();
            bool bigEndian = memory.endianType == eEndian.Big;

            for (int i = (int)startAddr; i < startAddr + size; i += 8 / memory.WordSize)
            {
                v[0] = memory.ReadValue32(i, bigEndian);
                v[1] = memory.ReadValue32(i + (4 / memory.WordSize), bigEndian);
                xtea.encipher(v, key, v0);
                memory.WriteValue32(i, bigEndian, v[0]);
                memory.WriteValue32(i + (4 / memory.WordSize), bigEndian, v[1]);
                v0[0] ^= v[0];
                v0[1] ^= v[1];
            }
        }

        /// <summary>
        /// Keeps the ciphertext in oldv before deciphering, because v is overwritten and the
        /// chaining value has to advance by the same ciphertext EncryptRange used.
        /// </summary>
        public override void DecryptRange(Memory memory)
        {
            UInt32[] v = new UInt32[2];
            UInt32[] oldv = new UInt32[2];
            UInt32[] v0 = (UInt32[])initvector.Clone();
            bool bigEndian = memory.endianType == eEndian.Big;
            for (int i = (int)startAddr; i < startAddr + size; i += 8 / memory.WordSize)
            {
                v[0] = oldv[0] = memory.ReadValue32(i, bigEndian);
                v[1] = oldv[1] = memory.ReadValue32(i +  (4 / memory.WordSize), bigEndian);

                xtea.decipher(v, key, v0);
                memory.WriteValue32(i, bigEndian, v[0]);
                memory.WriteValue32(i + (4 / memory.WordSize), bigEndian, v[1]);
                v0[0] ^= oldv[0];
                v0[1] ^= oldv[1];

            }
        }
    }
    public static class xtea
    {
        static UInt32[] secretKey = { 0x00000000, 0x00000000, 0x00000000, 0x00000000 };
        static int NUM_ROUNDS = 64;
        /* take 64 bits of data in v[0] and v[1] and 128 bits of key[0] - key[3] */

        static void xtea_encipher(int num_rounds, UInt32[] v, UInt32[] key4)
        {
            UInt32 v0 = v[0], v1 = v[1], sum = 0, i;           /* set up */
            UInt32 delta = 0x9e3779b9;                     /* a key schedule constant */

            // Each pass updates both halves. UInt32 arithmetic wraps modulo 2^32, which the rounds
            // rely on, and key4[sum & 3] and key4[(sum >> 11) & 3] pick one of the four key words.
            for (i = 0; i < num_rounds; i++)
            {
                v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key4[sum & 3]);
                sum += delta;
                v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key4[(sum >> 11) & 3]);
            }
            v[0] = v0;
            v[1] = v1;
        }


        static void xtea_decipher(int num_rounds, UInt32[] v, UInt32[] key4)
        {
            // sum starts at the value enciphering ends with: delta * num_rounds is computed as a
            // long and the cast keeps its low 32 bits. The loop then undoes the steps in reverse
            // order.
            UInt32 v0 = v[0], v1 = v[1], delta = 0x9e3779b9, sum = (UInt32)(delta * num_rounds);                           /* a key schedule constant */

            for (int i = 0; i < num_rounds; i++)
            {                              /* setup */
                v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + key4[(sum >> 11) & 3]);  /* basic cycle start */
                sum -= delta;
                v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + key4[sum & 3]);
            }                                              /* end cycle */
            v[0] = v0;
            v[1] = v1;
        }
        static UInt32[] emptyXOR = new UInt32[2];

        /// <summary>
        /// XorKey is applied before enciphering and decipher applies it after deciphering, so
        /// decipher with the same arrays restores what encipher was given.
        /// </summary>
        public static void encipher(UInt32[] v, UInt32[] secretKey, UInt32[] XorKey)
        {
            v[0] ^= XorKey[0];
            v[1] ^= XorKey[1];

            xtea_encipher(NUM_ROUNDS, v, secretKey);
        }
        public static void encipher(UInt32[] v, UInt32[] secretKey)
        {
            encipher(v, secretKey, emptyXOR);
        }

        public static void decipher(UInt32[] v, UInt32[] secretKey, UInt32[] XorKey)
        {
            xtea_decipher(NUM_ROUNDS, v, secretKey);
            v[0] ^= XorKey[0];
            v[1] ^= XorKey[1];
        }
        public static void decipher(UInt32[] v, UInt32[] secretKey)
        {
            decipher(v, secretKey, emptyXOR);
        }
    }
}
