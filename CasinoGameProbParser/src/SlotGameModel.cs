/*
 * Holds one slot game's parsed setup and round result as a Unity component, and rebuilds the score
 * table from the round result each time one is set. Callers set the init info first, because the
 * symbol checks search its index arrays, then the start info. Clone gives a new GameObject copies
 * of both info objects and the score table.
 */
using UnityEngine;
using System;

namespace CasinoGameProbParser
{
    public class SlotGameModel : MonoBehaviour, ICloneable
    {
        //============================================================================
        // 게임 시작을 위한 기본 정보.
        public SlotInfoGameInit gameInitInfo = null;
        // 게임 진행 과정에서의 정답 정보.
        public SlotInfoGameStart gameStartInfo = null;
        // 점수 테이블
        public SlotGameScore gameScore;
        // 잭팟 승리 정보.
        public double[] winJackpot = null; 

        public void SetGameInitInfo(SlotInfoGameInit gameInitInfo)
        {
            this.gameInitInfo = gameInitInfo;
        }

        public void SetGameStartInfo(SlotInfoGameStart gameStartInfo)
        {
            this.gameStartInfo = gameStartInfo;
            // A null start info clears gameStartInfo but leaves the previous gameScore in place.
            if (gameStartInfo != null)
            {
				SetGameScore (gameStartInfo);
            }
        }

		public bool IsFreeSymbol(int symbolIndex)
        {
            return Array.IndexOf(gameInitInfo.FreeIndexes, symbolIndex) >= 0;
        }

        public bool IsBonusSymbol(int symbolIndex)
        {
            return Array.IndexOf(gameInitInfo.BonusIndexes, symbolIndex) >= 0;
        }

		private void SetGameScore(SlotInfoGameStart gameStartInfo)
		{
			gameScore = new SlotGameScore (gameStartInfo);
		}

        public object Clone()
        {
            // Needs gameInitInfo, gameStartInfo and gameScore all set, otherwise a
            // NullReferenceException is thrown; winJackpot is left at its default null on the
            // clone.
            SlotGameModel clone = new GameObject(gameObject.name).AddComponent<SlotGameModel>();
            clone.gameInitInfo = gameInitInfo.Copy();
            clone.gameStartInfo = gameStartInfo.Copy();
			clone.gameScore = new SlotGameScore (gameScore);
            return clone;
        }
    }
}
