/*
 * Holds one LineScore per winning line, built either from the rows of a spin's WinLineScore or
 * from another score; copying gives each LineScore its own new copy rather than sharing it.
 */
using System;
using System.Collections.Generic;

namespace CasinoGameProbParser
{
    [Serializable]
    public class SlotGameScore
    {
        public List<LineScore> lineScoreList = new List<LineScore>();      /// 당첨 라인별 점수

        /// <summary>
        /// A null WinLineScore throws in the foreach; an empty one gives an empty list.
        /// </summary>
        public SlotGameScore(SlotInfoGameStart info)
        {
            foreach (long[] list in info.WinLineScore)
            {
                lineScoreList.Add(new LineScore(list));
            }
        }

        public SlotGameScore(SlotGameScore other)
        {
            foreach (LineScore lineScore in other.lineScoreList)
            {
                lineScoreList.Add(new LineScore(lineScore));
            }
        }
    }
}
