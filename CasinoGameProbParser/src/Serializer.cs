/*
 * Reads primitive values and length-prefixed lists from a byte buffer at a given offset, and
 * converts between int arrays and bytes. Every ReadData and ReadCollection overload returns how
 * many bytes it consumed. A caller walks a buffer by adding each return value to its position, as
 * the ReadCollection overloads do internally. Each list starts with a 4-byte int prefix: a byte
 * length for flat lists, a count of inner lists for nested ones. Values are decoded with
 * BitConverter, so byte order follows the machine, and results are appended to the list passed in
 * without clearing it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CasinoGameProbParser
{
    public class Serializer
    {
        /// <summary>
        /// BitConverter.ToBoolean reads one byte and yields true for any non-zero value; returns 1.
        /// </summary>
        public static int ReadData(ref bool output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToBoolean(data, dataPosition);

            return sizeof(bool);
        }

        /// <summary>
        /// Returns 1. As with every overload here, the bytes read must lie inside data, or indexing
        /// or BitConverter throws.
        /// </summary>
        public static int ReadData(ref byte output, byte[] data, int dataPosition)
        {
            output = data[dataPosition];

            return sizeof(byte);
        }

        /// <summary>
        /// Reads 2 bytes at dataPosition and returns 2.
        /// </summary>
        public static int ReadData(ref short output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToInt16(data, dataPosition);
            return sizeof(short);
        }

        /// <summary>
        /// Every ReadCollection overload also calls this to read its 4-byte prefix.
        /// </summary>
        public static int ReadData(ref int output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToInt32(data, dataPosition);
            return sizeof(int);
        }

        public static int ReadData(ref long output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToInt64(data, dataPosition);
            return sizeof(long);
        }

        /// <summary>
        /// sizeof(short) equals sizeof(ushort), so the returned 2 matches the bytes read; the uint
        /// and ulong overloads below rely on the same equality.
        /// </summary>
        public static int ReadData(ref ushort output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToUInt16(data, dataPosition);
            return sizeof(short);
        }

        public static int ReadData(ref uint output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToUInt32(data, dataPosition);
            return sizeof(int);
        }

        public static int ReadData(ref ulong output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToUInt64(data, dataPosition);
            return sizeof(long);
        }

        public static int ReadData(ref float output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToSingle(data, dataPosition);
            return sizeof(float);
        }

        public static int ReadData(ref double output, byte[] data, int dataPosition)
        {
            output = BitConverter.ToDouble(data, dataPosition);
            return sizeof(double);
        }

        /// <summary>
        /// The prefix is a byte count divided by sizeof(bool), which is 1, so it equals the element
        /// count. Returns 4 plus the bytes read. A prefix of 0 or less reads nothing and returns 4.
        /// </summary>
        public static int ReadCollection(ref List<bool> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(bool);

                for (int i = 0; i < tempData; i++)
                {
                    bool outputTemp = false;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Unlike the other flat lists, the prefix is used directly as the element count, which
        /// works because each element is one byte. A prefix of 3 followed by {9, 8, 7} appends
        /// those three bytes and returns 7.
        /// </summary>
        public static int ReadCollection(ref List<byte> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    byte outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 6 means 6 bytes, so 3 shorts are read and 10 is returned.
        /// </summary>
        public static int ReadCollection(ref List<short> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                // Integer division drops any remainder: a prefix of 7 reads 3 shorts. The leftover
                // byte is neither read nor counted in the returned size, so the caller's next read
                // starts on it.
                tempData = tempData / sizeof(short);

                for (int i = 0; i < tempData; i++)
                {
                    short outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 12 reads 3 ints and returns 16.
        /// </summary>
        public static int ReadCollection(ref List<int> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(int);

                for (int i = 0; i < tempData; i++)
                {
                    int outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 16 reads two longs and returns 20.
        /// </summary>
        public static int ReadCollection(ref List<long> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(long);

                for (int i = 0; i < tempData; i++)
                {
                    long outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// The byte-length prefix is divided by 2, so a prefix of 4 yields two ushort values and
        /// returns 8.
        /// </summary>
        public static int ReadCollection(ref List<ushort> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(ushort);

                for (int i = 0; i < tempData; i++)
                {
                    ushort outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 8 yields two uint values and returns 12.
        /// </summary>
        public static int ReadCollection(ref List<uint> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(uint);

                for (int i = 0; i < tempData; i++)
                {
                    uint outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Each ulong takes 8 bytes, so the prefix should be a multiple of 8 for every byte to be
        /// consumed.
        /// </summary>
        public static int ReadCollection(ref List<ulong> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(ulong);

                for (int i = 0; i < tempData; i++)
                {
                    ulong outputTemp = 0;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Floats are 4 bytes each, so a prefix of 8 reads two values and returns 12.
        /// </summary>
        public static int ReadCollection(ref List<float> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(float);

                for (int i = 0; i < tempData; i++)
                {
                    float outputTemp = 0.0f;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 24 reads three doubles and returns 28.
        /// </summary>
        public static int ReadCollection(ref List<double> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                tempData = tempData / sizeof(double);

                for (int i = 0; i < tempData; i++)
                {
                    double outputTemp = 0.0f;
                    size += ReadData(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// For nested lists the prefix counts inner lists, not bytes. Each inner list has its own
        /// byte-length prefix and is read by the flat overload, starting right after the previous
        /// one. Example: outer prefix 2, then an inner list with prefix 1 and one bool byte, then
        /// an inner list with prefix 0. This consumes 4 + 5 + 4 = 13 bytes and appends an empty
        /// second list.
        /// </summary>
        public static int ReadCollection(ref List<List<bool>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<bool> outputTemp = new List<bool>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Each inner byte list is read with the count-style prefix of the flat List&lt;byte&gt;
        /// overload, so the whole structure is counts of counts.
        /// </summary>
        public static int ReadCollection(ref List<List<byte>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<byte> outputTemp = new List<byte>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Each inner list is created fresh and added even when its own prefix is 0, so with a
        /// positive outer prefix the number of appended lists always equals that prefix.
        /// </summary>
        public static int ReadCollection(ref List<List<short>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<short> outputTemp = new List<short>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// The returned size sums the outer prefix and every inner list's full size, so the
        /// caller's position lands just after the last inner list.
        /// </summary>
        public static int ReadCollection(ref List<List<int>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<int> outputTemp = new List<int>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// The outer prefix is a list count, while each inner prefix is a byte length that should
        /// be a multiple of 8.
        /// </summary>
        public static int ReadCollection(ref List<List<long>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<long> outputTemp = new List<long>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// A prefix of 0 or less appends no inner lists and returns 4.
        /// </summary>
        public static int ReadCollection(ref List<List<ushort>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<ushort> outputTemp = new List<ushort>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Inner lists are read one after another, so a wrong inner prefix shifts the start of
        /// every later one.
        /// </summary>
        public static int ReadCollection(ref List<List<uint>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<uint> outputTemp = new List<uint>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Each inner ulong list divides its own prefix by 8; the outer prefix is not divided.
        /// </summary>
        public static int ReadCollection(ref List<List<ulong>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<ulong> outputTemp = new List<ulong>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// The outer prefix is used as a count without division; only the inner prefixes are
        /// divided by 4.
        /// </summary>
        public static int ReadCollection(ref List<List<float>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<float> outputTemp = new List<float>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Same layout as the other nested readers, with inner prefixes divided by sizeof(double).
        /// </summary>
        public static int ReadCollection(ref List<List<double>> output, byte[] data, int dataPosition)
        {
            int size = 0, tempData = 0;

            size += ReadData(ref tempData, data, dataPosition + size);

            if (tempData > 0)
            {
                for (int i = 0; i < tempData; i++)
                {
                    List<double> outputTemp = new List<double>();
                    size += ReadCollection(ref outputTemp, data, dataPosition + size);
                    output.Add(outputTemp);
                }
            }

            return size;
        }

        /// <summary>
        /// Returns 4 bytes in machine byte order; GetInt reads them back.
        /// </summary>
        public static byte[] GetBytes(int data)
        {
            return BitConverter.GetBytes(data);
        }

        /// <summary>
        /// Concatenates the 4-byte form of each int, with element i at offset i * 4, so {1, 2}
        /// gives 8 bytes. No length prefix is written. An empty array returns an empty array.
        /// </summary>
        public static byte[] GetBytes(int[] data)
        {
            if (data.Length == 0)
            {
                return new byte[0];
            }

            /// little endian 기반에서 출력
            byte[] output = new byte[data.Length * sizeof(int)];

            for (int i = 0; i < data.Length; i++)
            {
                byte[] temp;
                int position = i * sizeof(int);
                temp = BitConverter.GetBytes(data[i]);

                for (int j = 0; j < temp.Length; j++)
                {
                    output[position + j] = temp[j];
                }
            }

            return output;
        }

        /// <summary>
        /// data는 little endian 기반에서 해독함
        /// </summary>
        /// <param name="data">little endian 기반</param>
        /// <param name="offset">little endian의 시작 위치</param>
        /// <returns></returns>
        public static int GetInt(byte[] data, int offset)
        {
            return BitConverter.ToInt32(data, offset);
        }

        public static int[] GetInts(byte[] data, int offset, int byteLength = 0)
        {
            /// 최초 자신이 위치해 있는 이하를 byteLength로 함
            int length = (data.Length - offset);

            // A byteLength of 0 means reading from offset to the end of data: 10 bytes of data
            // with offset 2 give 8 bytes, so 2 ints. A byte count that is not a multiple of 4
            // returns null. An explicit byteLength larger than what remains makes BitConverter
            // throw.
            if (byteLength == 0)
            {
                byteLength = length;
            }

            if (byteLength % sizeof(int) == 0)
            {
                int[] output = new int[byteLength / sizeof(int)];

                for (int i = 0; i < output.Length; i++)
                {
                    int position = offset + i * sizeof(int);
                    output[i] = BitConverter.ToInt32(data, position);
                }

                return output;
            }

            return null;
        }
    }
}
