/*
 * Defines the data objects that slot parsing fills: fixed game setup, and restore data split into
 * a step byte, data bytes and optional quest integers. The setup class answers symbol-category
 * questions by searching its index arrays. The restore class both writes and reads a
 * length-prefixed byte layout, and falls back to a plain step-plus-data layout when the bytes do
 * not match it exactly.
 */
using System;

namespace CasinoGameProbParser
{
    /// <summary>
    /// 구조체 정의.
    /// 실제 적용은 버퍼 바이트 배열에서 이루어짐.
    /// 논리적 구조 표현을 위한 구
    /// </summary>
    [Serializable]
    public class SlotInfoGameInit
    {
        public int version;

        //게임 ID
        public CasinoGameInfo.SlotGameID GameID;

        // 게임 모드
        public SlotGameMode GameMode;

        // 화면에 표시되는 ROW 수.
        public int Row;
        // 화면에 표시되는 COLUMN 수.
        public int Col;

        // 와일드 심볼 인덱스리스트.
        public int[] WildIndexes;
        // 스페셜 심볼 인덱스리스트.
        public int[] SpecialIndexes;
        // 프리 심볼 인덱스리스트.
        public int[] FreeIndexes;
        // 보너스 심볼 인덱스리스트.
        public int[] BonusIndexes;

        // 메인 게임의 릴 스트립.
        public int[][] MainReelStrips;  
        // 프리 게임의 릴 스트립.
        public int[][] FreeReelStrips;   

        // 슬롯 페이 라인 목록.
        public int[][] PayLines;
        // 확률 테이블(수정되어 서버에서 내려옴)
        public int[] lineStep;
        public float[] probStep;

        //============================================================================
        // 도출값.
        // 페이라인 개수.
        public int PayLineCount { get { return PayLines.Length; } }

        // 로직상 와일드 인덱스(0번만 사용).
        public int WildSymbol { get { return WildIndexes[0]; } }

        /// <summary>
        /// 와일드 심볼인지 체크.
        /// </summary>
        public bool IsWildSymbol(int symbolIndex)
        {
            // Array.IndexOf throws ArgumentNullException when the searched array is null, so these
            // checks need a parsed init.
            return Array.IndexOf(WildIndexes, symbolIndex) >= 0;
        }

        /// <summary>
        /// 스페셜 심볼인지 체크.
        /// </summary>
        public bool IsSpecialSymbol(int symbolIndex)
        {
            return Array.IndexOf(SpecialIndexes, symbolIndex) >= 0;
        }

        /// <summary>
        /// 프리 심볼인지 체크.
        /// </summary>
        public bool IsFreeSymbol(int symbolIndex)
        {
            return Array.IndexOf(FreeIndexes, symbolIndex) >= 0;
        }

        /// <summary>
        /// 보너스 심볼인지 체크.
        /// </summary>
        public bool IsBonusSymbol(int symbolIndex)
        {
            return Array.IndexOf(BonusIndexes, symbolIndex) >= 0;
        }

        /// <summary>
        /// 얖은 복사를 수행.
        /// </summary>
        public SlotInfoGameInit Copy()
        {
            // MemberwiseClone shares every array with the copy, so editing a reel strip or pay
            // line through one object shows in the other.
            return (SlotInfoGameInit)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class SlotInfoGameRestore
    {
        public byte restoreStep;
        public byte[] restoreData;
        public int[] questData;

        public SlotInfoGameStart mainGameData;
        public SlotInfoGameStart freeGameData;

        /// <summary>
        /// 얖은 복사를 수행.
        /// </summary>
        public SlotInfoGameRestore Copy()
        {
            // mainGameData, freeGameData, restoreData and questData are shared with the copy, not
            // duplicated.
            return (SlotInfoGameRestore)this.MemberwiseClone();
        }

        /// <summary>
        /// Reads the layout that GetBytes writes: a 4-byte length, then the step byte plus data
        /// bytes totalling that length, then a 4-byte quest byte length, then the quest bytes.
        /// Example: 11 bytes with length 3 and quest length 0 match exactly, so the step is byte 4,
        /// restoreData is bytes 5 and 6, and questData is null.
        /// </summary>
        public void ParseRestoreData(byte[] data)
        {
            if (data.Length > 4)
            {
                bool enableQuest = false;

                int offset = 4;
                int len = Serializer.GetInt(data, 0);
                int questLen = 0;

                if (data.Length >= (offset + len + offset))
                {
                    questLen = Serializer.GetInt(data, offset + len);

                    // Only an exact total length is accepted. Any missing or extra byte sends the
                    // data to the plain layout below.
                    if (data.Length == (offset + len + offset + questLen))
                    {
                        enableQuest = true;
                    }
                }

                if (enableQuest)
                {
                    restoreStep = data[offset];
                    if(len > 1)
                    {
                        restoreData = new byte[len - 1];
                        Array.Copy(data, offset + 1, restoreData, 0, len-1);
                    }
                    else
                    {
                        restoreData = null;
                    }

                    if (questLen > 0)
                    {
                        questData = Serializer.GetInts(data, offset + len + offset, questLen);
                    }
                    else
                    {
                        questData = null;
                    }
                    return;
                }
            }

            // Plain layout: the first byte is the step and the rest is data, and questData is left
            // unchanged. An empty array throws here, and a null one already threw at the length
            // check.
            restoreStep = data[0];
            if(data.Length > 1)
            {
                restoreData = new byte[data.Length - 1];
                for (int i = 0; i < restoreData.Length; i++)
                {
                    restoreData[i] = data[i + 1];
                }
                return;
            }
            restoreData = null;
        }

        public int[] GetRestoreDataToInt()
        {
            return Serializer.GetInts(restoreData, 0);
        }

        /// <summary>
        /// Null data or quest become empty arrays, so the output always has both length fields. The
        /// first length counts the step byte too: 2 data bytes write a length of 3, which
        /// ParseRestoreData reads back.
        /// </summary>
        public static byte[] GetBytes(byte step, byte[] data, int[] quest = null)
        {
            if (data == null)
            {
                data = new byte[0];
            }
            if (quest == null)
            {
                quest = new int[0];
            }

            byte[] dataLen = Serializer.GetBytes(data.Length + 1);

            System.Collections.Generic.List<byte> listBytes = new System.Collections.Generic.List<byte>();
            listBytes.AddRange(dataLen);
            listBytes.Add(step);
            listBytes.AddRange(data);

            byte[] questBytes = Serializer.GetBytes(quest);
            byte[] questLen = Serializer.GetBytes(questBytes.Length);

            listBytes.AddRange(questLen);
            listBytes.AddRange(questBytes);

            return listBytes.ToArray();
        }

        /// <summary>
        /// Converts the integers with Serializer.GetBytes and writes them as the data section.
        /// </summary>
        public static byte[] GetBytes(byte step, int[] data, int[] quest = null)
        {
            return GetBytes(step, Serializer.GetBytes(data), quest);
        }
    }
}
