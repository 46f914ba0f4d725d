// Stand-in for UnityEngine.Purchasing.Security.Obfuscator (Unity IAP, not available here): hides bytes by
// swapping 20-byte chunks in a recorded order and XOR-ing them with a key; DeObfuscate undoes both.
using System;

namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        private const int CHUNK = 20;

        public static byte[] Obfuscate(byte[] data, int[] order, out int rkey)
        {
            System.Random random = new System.Random();
            rkey = random.Next(2, 255);
            byte[] result = (byte[])data.Clone();
            int chunks = result.Length / CHUNK;
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i < chunks ? random.Next(i, chunks) : i;
                Swap(result, i, order[i]);
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (byte)(result[i] ^ rkey);
            }
            return result;
        }

        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            if (data == null)
            {
                return null;
            }
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ key);
            }
            for (int i = (order == null ? 0 : order.Length) - 1; i >= 0; i--)
            {
                Swap(result, i, order[i]);
            }
            return result;
        }

        // Swaps two whole chunks; chunks past the last whole one stay in place.
        private static void Swap(byte[] data, int a, int b)
        {
            int chunks = data.Length / CHUNK;
            if (a == b || a >= chunks || b >= chunks)
            {
                return;
            }
            byte[] buffer = new byte[CHUNK];
            Array.Copy(data, a * CHUNK, buffer, 0, CHUNK);
            Array.Copy(data, b * CHUNK, data, a * CHUNK, CHUNK);
            Array.Copy(buffer, 0, data, b * CHUNK, CHUNK);
        }
    }
}
