/*
 * Encodes and decodes byte arrays in up to three stacked stages: zero-run compression, a
 * repeating-key XOR, and a per-byte bit permutation. EncodeData applies the stages in that order,
 * stopping at the chosen CRYPT_LEVEL. DecodeData must get the same level, because it undoes the
 * stages in reverse: the inverse bit table, the same XOR, then zero-run expansion. Each stage
 * helper appends to a list the caller passes in and never clears it. The static key and bit tables
 * are shared by both directions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGameProbParser
{
    /// <summary>
    /// Holds only static members, so there is no per-instance state between calls.
    /// </summary>
    public class Cryptogram
    {
        /// <summary>
        /// 암호화 단계
        /// </summary>
        public enum CRYPT_LEVEL
        {
            /// <summary>
            /// The levels are cumulative: EncodeData tests the level with &gt;=, so each higher
            /// level also runs every stage of the lower ones.
            /// </summary>
            LEVEL_1 = 0,    /// 데이타의 연속적인 '0' 값을 압축함
            LEVEL_2,        /// LEVEL_1 + 이진 암호키 배타적 논리합(XOR) 암호
            LEVEL_3         /// LEVEL_2 + 비트 위치 변경
        }

        /// <summary>
        /// Serves as the XOR key for both EncodeData and DecodeData. Each character goes through
        /// Convert.ToByte, so every character must be in the range 0-255. The key must also be
        /// non-empty, or indexing it fails on the first input byte.
        /// </summary>
        private static readonly string CRYPT_KEY = "CRYPT_KEY_PLACEHOLDER";
        private static readonly string base64Table = 
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>
        /// Used by EncodeData at LEVEL_3: bit j of each byte moves to position encryTable2to3[j].
        /// For example bit 0 moves to bit 1, so 0x01 becomes 0x02.
        /// </summary>
        private static readonly byte[] encryTable2to3 = { 1, 3, 0, 7, 2, 4, 6, 5 };
        /// <summary>
        /// Inverse of encryTable2to3, used by DecodeData: for every j,
        /// encryTable3to2[encryTable2to3[j]] == j, so applying both tables restores the byte (0x02
        /// returns to 0x01). Changing either table means changing the other to match.
        /// </summary>
        private static readonly byte[] encryTable3to2 = { 2, 0, 4, 1, 5, 7, 6, 3 };

        /// <summary>
        /// Logs the array length and then one line shaped like a C-style array initializer, listing
        /// each byte in decimal. Nothing is logged when SlotGameParser.Logger is null.
        /// </summary>
        public static void ShowBytes(byte[] bytes)
        {
            if( SlotGameParser.Logger != null )
            {
                SlotGameParser.Log("bytes size is " + bytes.Length);
                string bytesText = "byte bytes[] = {";

                foreach (byte b in bytes)
                {
                    bytesText += " " + b + ",";
                }
                bytesText += " };";

                SlotGameParser.Log(bytesText);
            }
        }

        /// <summary>
        /// 0을 압축하기 위해 0의 연속 갯수를 출력
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static int CompressZero(byte[] input, List<byte> output)
        {
            // Each run of zero bytes is written as a 0 marker followed by a run-length byte, and
            // non-zero bytes pass through unchanged, so {5, 0, 0, 0, 7} becomes {5, 0, 3, 7}.
            // Returns output.Count, which also counts anything already in output. ExtractZero
            // reads this format back.
            byte zeroCount = 0;

            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] > 0)
                {
                    if (zeroCount > 0)
                    {
                        output.Add(zeroCount);
                        zeroCount = 0;
                    }

                    output.Add(input[i]);
                }
                else
                {
                    if (zeroCount == 0)
                    {
                        // The marker is written when a run starts; its length byte is written once
                        // the run ends, reaches 255, or the input runs out.
                        output.Add(0);
                    }

                    zeroCount++;

                    // A run length must fit in one byte, so at 255 the run is closed and the next
                    // zero opens a new marker: 300 zeros become {0, 255, 0, 45}.
                    if (zeroCount == 255)
                    {
                        output.Add(zeroCount);
                        zeroCount = 0;
                    }
                }
            }

            // Closes a run that reaches the end of the input; without this, trailing zeros would
            // leave a marker with no length byte.
            if (zeroCount > 0)
            {
                output.Add(zeroCount);
                zeroCount = 0;
            }

            return output.Count;
        }

        /// <summary>
        /// 압축된 0을 복원함
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static int ExtractZero(byte[] input, List<byte> output)
        {
            // A non-zero byte is copied as is. A 0 is read as a marker whose next byte says how
            // many zeros to write, so {5, 0, 3, 7} becomes {5, 0, 0, 0, 7}. Returns output.Count,
            // including any earlier contents.
            for (int i = 0; i < input.Length; i++)
            {
                if (input[i] > 0)
                {
                    output.Add(input[i]);
                }
                else
                {
                    // A 0 marker in the last position has no length byte and produces nothing. The
                    // ++i on the next line steps over the length byte so it is not copied as data.
                    if (i + 1 < input.Length)
                    {
                        int zeroCount = input[++i];

                        for (int j = 0; j < zeroCount; j++)
                        {
                            output.Add(0);
                        }
                    }
                }
            }

            return output.Count;
        }

        /// <summary>
        /// XOR 을 이용하여 입력값과 암호키를 연산하여 암호화 혹은 복원함
        /// </summary>
        /// <param name="input">원본 파일</param>
        /// <param name="key">XOR 암호화 키</param>
        /// <param name="output">암호화 파일</param>
        public static void EncryptData(byte[] input, string key, List<byte> output)
        {
            // XORs each input byte with the key characters in turn, wrapping to the first
            // character after the last. XOR with the same key undoes itself, so DecodeData calls
            // this same method to reverse it. The key position restarts at 0 on every call, so
            // each direction must process the whole stream in one call.
            int keyLength = key.Length;
            int keyIndex = 0;

            for (int i = 0; i < input.Length; i++)
            {
                byte newByte = (byte)(input[i] ^ Convert.ToByte(key[keyIndex++]));

                output.Add(newByte);

                if (keyIndex == keyLength)
                {
                    keyIndex = 0;
                }
            }
        }

        /// <summary>
        /// Bit 위치 변경 (스위칭), j 번째 비트를 swapTable[j] 위치로 이동
        /// </summary>
        /// <param name="input"></param>
        /// <param name="swapTable"></param>
        /// <param name="output"></param>
        public static void BitSwapData(byte[] input, byte[] swapTable, List<byte> output)
        {
            // For each byte, bit j is isolated as 0 or 1 and ORed into position swapTable[j].
            // swapTable therefore needs eight entries in the range 0-7, and a repeated entry would
            // merge two bits into one. The output has one byte for each input byte.
            byte mask = 1;

            for (int i = 0; i < input.Length; i++)
            {
                byte curValue = input[i], outValue = 0;

                for (int j = 0; j < 8; j++)
                {
                    // mask << j is computed as int; shifting back right by j brings bit j down to
                    // a plain 0 or 1.
                    byte filterValue = (byte)((curValue & (mask << j)) >> j);
                    outValue |= (byte)(filterValue << swapTable[j]);
                }

                output.Add(outValue);
            }
        }

        /// <summary>
        /// Data -> Encoding
        /// </summary>
        /// <param name="input"></param>
        /// <param name="level"></param>
        /// <returns>Encoded Data</returns>
        public static List<byte> EncodeData(byte[] input, CRYPT_LEVEL level)
        {
            // Runs compression, then XOR, then bit permutation, stopping at the requested level;
            // each stage reads the previous stage's list through ToArray. A level below LEVEL_1,
            // which can only come from a cast integer, returns null.
            List<byte> ret = null;

            if (level >= CRYPT_LEVEL.LEVEL_1)
            {
                List<byte> compress = new List<byte>();

                CompressZero(input, compress);

                ret = compress;

                if (level >= CRYPT_LEVEL.LEVEL_2)
                {
                    List<byte> xorEncode = new List<byte>();

                    EncryptData(compress.ToArray(), CRYPT_KEY, xorEncode);

                    ret = xorEncode;

                    if (level >= CRYPT_LEVEL.LEVEL_3)
                    {
                        List<byte> bitSwapData = new List<byte>();

                        BitSwapData(xorEncode.ToArray(), encryTable2to3, bitSwapData);

                        ret = bitSwapData;
                    }
                }

                return ret;
            }

            return null;
        }

        /// <summary>
        /// Encoding -> Data
        /// </summary>
        /// <param name="input">encoded input</param>
        /// <param name="level">encoding level</param>
        /// <returns>data</returns>
        public static List<byte> DecodeData(byte[] input, CRYPT_LEVEL level)
        {
            // Undoes EncodeData in reverse order, so the level must match the one used to encode;
            // a mismatch hands ExtractZero bytes that are still permuted or XORed. Any value other
            // than the three levels returns null.
            if (level == CRYPT_LEVEL.LEVEL_3)
            {
                List<byte> bitSwapData = new List<byte>();

                BitSwapData(input, encryTable3to2, bitSwapData);

                List<byte> xorDecode = new List<byte>();

                EncryptData(bitSwapData.ToArray(), CRYPT_KEY, xorDecode);

                List<byte> ret = new List<byte>();

                ExtractZero(xorDecode.ToArray(), ret);

                return ret;
            }
            else if (level == CRYPT_LEVEL.LEVEL_2)
            {
                List<byte> xorDecode = new List<byte>();

                EncryptData(input, CRYPT_KEY, xorDecode);

                List<byte> ret = new List<byte>();

                ExtractZero(xorDecode.ToArray(), ret);

                return ret;
            }
            else if (level == CRYPT_LEVEL.LEVEL_1)
            {
                List<byte> ret = new List<byte>();

                ExtractZero(input, ret);

                return ret;
            }

            return null;
        }
    }
}
