/*
 * Holds one line's score and its per-entry values. Every constructor copies the given values into
 * a new array and sets count to the number of entries greater than 1.
 */
using UnityEngine;
using System;
using System.Linq;

namespace CasinoGameProbParser
{
    [Serializable]
    public class LineScore
    {
        public int lineNum;
        public long score;
        public int count;
        public long[] scoreList;            /// 심볼만 담기 때문에 2중 배열로 구성할 필요가 없음

        /// <summary>
        /// All count entries start at zero, so the count field ends up 0 rather than equal to the
        /// argument.
        /// </summary>
        public LineScore(int count)
            : this(0, 0, new long[count])
        {

        }

        public LineScore(long score, long[] list)
            : this(0, score, list)
        {

        }

        public LineScore(int lineNum, long score, long[] list)
        {
            this.lineNum = lineNum;
            this.score = score;
            this.scoreList = new long[list.Length];

            Array.Copy(list, this.scoreList, scoreList.Length);

            count = scoreList.Where((value) => (value > 1)).Count();
        }

        public LineScore(LineScore other)
            : this(other.lineNum, other.score, other.scoreList)
        {

        }

        /// <summary>
        /// The first element is the line number and the rest are the values. score becomes the
        /// first value greater than 1, or stays 0 if there is none. For {4, 0, 1, 25, 25}: lineNum
        /// 4, score 25, scoreList {0, 1, 25, 25}, count 2. The array needs at least one element.
        /// </summary>
        public LineScore(long[] list)
        {
            this.lineNum = (int)list[0];

            for (int i = 1; i < list.Length; i++)
            {
                if (list[i] > 1)
                {
                    score = list[i];
                    break;
                }
            }

            this.scoreList = new long[list.Length - 1];

            Array.Copy(list, 1, this.scoreList, 0, this.scoreList.Length);

            count = scoreList.Where((value) => (value > 1)).Count();
        }
    }
}
