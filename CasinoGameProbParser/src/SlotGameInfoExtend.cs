/*
 * Extension methods that unpack integer fields of SlotInfoGameStart into lists. They produce the
 * decimal digits of a free-game multiplier, 3x3 grids of 3-bit cells, and a dictionary of
 * per-entry scores and hit flags. Each returns null when its guard field shows no data.
 */
using System.Collections.Generic;

namespace CasinoGameProbParser
{
    public static class SlotGameInfoExtend
    {
        /// <summary>
        /// Splits the value into decimal digits, lowest first: 325 gives {5, 2, 3} and 105 gives
        /// {5, 0, 1}. Zero or a negative value returns null.
        /// </summary>
        public static List<int> GetFreeResultMultiplierList(this SlotInfoGameStart info)
        {
            if (info.FreeResultMultiplier > 0)
            {
                List<int> ret = new List<int>();
                int temp = info.FreeResultMultiplier;

                while (temp > 0)
                {
                    int remain = temp % 10;
                    temp = temp / 10;

                    ret.Add(remain);
                }

                return ret;
            }

            return null;
        }

        /// <summary>
        /// 정상적인 출력 결과[반복횟수][행][열]
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static List<List<List<int>>> GetSuperRisingBonusSymbolList(this SlotInfoGameStart info)
        {
            // Returns null unless BonusGameScore is positive. Otherwise each BonusGameInfo entry
            // from index 3 onward becomes one 3x3 grid, filled row by row from the low 27 bits,
            // three bits per cell, lowest bits first. An entry of 10 (binary 001 010) gives row 0
            // = {2, 1, 0} and zeros elsewhere. Fewer than four entries give an empty list, not
            // null.
            if (info.BonusGameScore > 0)
            {
                List<List<List<int>>> ret = new List<List<List<int>>>();

                int SUPER_RISING_REPEAT_START = 3;

                int repeat, row, col;

                int SUPER_RISING_MASK = 0x7;
                int SUPER_RISING_SIZE_BITS = 3;

                int SUPER_RISING_COL_COUNT = 3;
                int SUPER_RISING_ROW_COUNT = 3;

                for (repeat = SUPER_RISING_REPEAT_START; repeat < info.BonusGameInfo.Length; repeat++)
                {
                    int tempData = info.BonusGameInfo[repeat];

                    List<List<int>> rows = new List<List<int>>();

                    for (row = 0; row < SUPER_RISING_ROW_COUNT; row++)
                    {
                        List<int> cols = new List<int>();

                        for (col = 0; col < SUPER_RISING_COL_COUNT; col++)
                        {
                            int temp = tempData & SUPER_RISING_MASK;
                            tempData >>= SUPER_RISING_SIZE_BITS;

                            cols.Add(temp);
                        }

                        rows.Add(cols);
                    }

                    ret.Add(rows);
                }

                return ret;
            }

            return null;
        }

        /// <summary>
        /// 정상적인 데이터 출력 [횟수][반복횟수][행]
        /// 단, 마지막은 리스트가 아니고 바로 점수가 들어 있음
        /// </summary>
        /// <param name="info"></param>
        /// <param name="totalBet"></param>
        /// <returns></returns>
        public static Dictionary<string, object> GetPearlBonusInfo(this SlotInfoGameStart info, int totalBet)
        {
            // Needs at least two entries. The last entry times totalBet becomes "total_score",
            // widened to long before multiplying. Each entry from index 2 up to the one before
            // last has 15 hit bits in bits 0-14, read as three groups of 5 and multiplied by the
            // pay chosen by BonusGameType. Its bits from 16 up are a score multiplied by totalBet.
            // With exactly two entries both lists are empty.
            if (info.BonusGameInfo.Length > 1)
            {
                Dictionary<string, object> output = new Dictionary<string, object>();

                int bonus, repeat, row;
                List<int> scoreList;
                List<List<List<int>>> reelInfoList;
                List<List<int>> reelInfo;
                List<int> reelSubInfo;

                long totalScore = (long)info.BonusGameInfo[info.BonusGameInfo.Length - 1] * (long)totalBet;
                output.Add("total_score", totalScore);

                int[] PearlPayTable = { 14, 13, 12 };
                // BonusGameType must be 0, 1 or 2, or the indexing throws.
                int pearlPay = PearlPayTable[info.BonusGameType];
                int bonusStart = 2;
                int bonusEnd = 1;
                int repeatCount = 3;
                int reelSize = 5;
                int reelBits = 1;
                int reelMask = 0x01;
                int reelShift = 16;

                scoreList = new List<int>();
                reelInfoList = new List<List<List<int>>>();

                /// 실제 핀 개수를 가로로 보여줄 것을 체크하고 그에 해당하는 개수로 배열을 순환시킴
                for (bonus = bonusStart; bonus < info.BonusGameInfo.Length - bonusEnd; bonus++)
                {
                    // An entry of (3 << 16) | 0x0421 has bits 0, 5 and 10 set, so with pay 14 each
                    // of the three groups is {14, 0, 0, 0, 0} and the score list gets 3 *
                    // totalBet.
                    int tempData = info.BonusGameInfo[bonus];
                    reelInfo = new List<List<int>>();

                    for (repeat = 0; repeat < repeatCount; repeat++)
                    {
                        reelSubInfo = new List<int>();

                        for (row = 0; row < reelSize; row++)
                        {
                            int reelHit = tempData & reelMask;
                            tempData >>= reelBits;

                            reelSubInfo.Add(reelHit * pearlPay);
                        }

                        reelInfo.Add(reelSubInfo);
                    }

                    scoreList.Add((info.BonusGameInfo[bonus] >> reelShift) * totalBet);

                    reelInfoList.Add(reelInfo);
                }

                // "score_info" holds a List<int> and "reel_info" a List<List<List<int>>>, so
                // readers must cast these objects back to those types.
                output.Add("score_info", scoreList);
                output.Add("reel_info", reelInfoList);

                return output;
            }

            return null;
        }
    }
}
