// Stand-in for the slot game server, which is not here: it encodes what its caller gives it
// the way the server sends it, in the order and form that SlotGameParser reads.
using System;
using System.IO;
using CasinoGameProbParser;

namespace GameServer
{
    public static class SlotGameServer
    {
        /// <summary>
        /// 게임 초기 정보 패킷 (base64).
        /// </summary>
        public static string EncodeGameInit(SlotInfoGameInit info, byte cryptoVersion)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(cryptoVersion);
            writer.Write(info.version);
            writer.Write((int)info.GameMode);
            writer.Write(info.Row);
            writer.Write(info.Col);
            writer.Write((byte)0);          // crypto symbol
            WriteList(writer, info.WildIndexes);
            WriteList(writer, info.SpecialIndexes);
            WriteList(writer, info.FreeIndexes);
            WriteList(writer, info.BonusIndexes);
            WriteLists(writer, info.MainReelStrips);
            WriteLists(writer, info.FreeReelStrips);
            WriteLists(writer, info.PayLines);
            WriteList(writer, info.lineStep);
            writer.Write(info.probStep.Length * sizeof(float));
            foreach (float value in info.probStep)
            {
                writer.Write(value);
            }

            return Encode(stream.ToArray());
        }

        /// <summary>
        /// 스핀 결과 패킷 (base64). info는 서버의 원래 값을 담는다.
        /// WinLineScore 행: 라인 번호, 당첨 열 비트 (열마다 1비트), 와일드 배율.
        /// </summary>
        public static string EncodeGameStart(SlotInfoGameStart info, byte cryptoVersion)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(cryptoVersion);
            if (cryptoVersion > 1)
            {
                writer.Write(info.version);
            }
            writer.Write(info.TotalScore);
            writer.Write(info.TotalFreeScore);
            writer.Write(info.AddFreeResultScore);
            writer.Write((byte)0);          // crypto symbol
            writer.Write(info.BetPerLine);
            writer.Write(info.BaseMultiplier);
            writer.Write(info.TotalFreeCount);

            writer.Write(info.DisplaySymbolInfo.Length);
            foreach (int[] row in info.DisplaySymbolInfo)
            {
                writer.Write(row.Length);
                foreach (int symbol in row)
                {
                    writer.Write((byte)symbol);
                }
            }

            WriteList(writer, new int[0]);  // mission
            WriteList(writer, info.FreeGameInfo);
            WriteList(writer, info.BonusGameInfo);

            long[][] events = info.WinEventInfo ?? new long[0][];
            writer.Write(info.WinReelInfo.Length + events.Length);
            foreach (long[] row in info.WinReelInfo)
            {
                WriteList(writer, row);
            }
            foreach (long[] row in events)
            {
                WriteList(writer, row);
            }

            writer.Write(info.WinLineScore.Length);
            foreach (long[] line in info.WinLineScore)
            {
                writer.Write(2 * sizeof(ushort));
                writer.Write((ushort)(line[0] << 8 | line[1]));
                writer.Write((ushort)line[2]);
            }

            writer.Write(info.winJackpot.Length * sizeof(double));
            foreach (double value in info.winJackpot)
            {
                writer.Write(value);
            }

            return Encode(stream.ToArray());
        }

        static void WriteList(BinaryWriter writer, int[] values)
        {
            byte[] bytes = Serializer.GetBytes(values);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        static void WriteList(BinaryWriter writer, long[] values)
        {
            writer.Write(values.Length * sizeof(long));
            foreach (long value in values)
            {
                writer.Write(value);
            }
        }

        static void WriteLists(BinaryWriter writer, int[][] lists)
        {
            writer.Write(lists.Length);
            foreach (int[] list in lists)
            {
                WriteList(writer, list);
            }
        }

        // totalBytes를 앞에 붙이고 LEVEL_3로 암호화.
        static string Encode(byte[] body)
        {
            byte[] packet = new byte[sizeof(int) + body.Length];
            Array.Copy(Serializer.GetBytes(packet.Length), packet, sizeof(int));
            Array.Copy(body, 0, packet, sizeof(int), body.Length);

            return Convert.ToBase64String(Cryptogram.EncodeData(packet, Cryptogram.CRYPT_LEVEL.LEVEL_3).ToArray());
        }
    }
}
