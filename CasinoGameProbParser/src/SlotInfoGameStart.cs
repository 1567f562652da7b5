/*
 * Holds one slot spin's result: scores, per-reel and per-line win grids, and fixed-position arrays
 * for free-game, bonus and jackpot data. The computed properties read those arrays by index and
 * combine them into win flags. Every flag except IsAnyGameOnlyEvent reads its arrays directly, so
 * those arrays must be set before the flags are used; ClearInfo sets them to null. Copy is a
 * shallow memberwise clone, so the copy shares its arrays with the original.
 */
using UnityEngine;
using System;

namespace CasinoGameProbParser
{
	public enum SlotGameMode
	{
		SlotMode = 0,
		PickemMode,
	}

	[Serializable]
	public class SlotInfoGameStart
	{
		public int version;
		public long TotalScore = 0;
		public long AddFreeResultScore = 0;
		public int BetPerLine;
		public int BaseMultiplier;

		public long TotalFreeScore = 0;
		public int TotalFreeCount = 0;

		public int[][] DisplaySymbolInfo;
		public long[][] WinReelInfo;
		public long[][] WinEventInfo;
		public long[][] WinReelScore;
		public long[][] WinLineScore;
		public int[] FreeGameInfo;
		public int[] BonusGameInfo;
		public double[] winJackpot;

		public long RealTotalScore
		{
			get
			{
				// Adds the free-result bonus to the base score, for example 500 + 120 = 620.
				return TotalScore + AddFreeResultScore;
			}
		}

		//Free Game Info
		public int FreeGameCount
		{
			get
			{
				// Reads a fixed position of FreeGameInfo; the five accessors need at least five
				// entries.
				return FreeGameInfo [0];
			}
		}

		public int FreeGameMultifly
		{
			get
			{
				return FreeGameInfo [1];
			}
		}

		public int FreeScatterScore
		{
			get
			{
				return FreeGameInfo [2];
			}
		}

		public int FreeSymbolCount
		{
			get
			{
				return FreeGameInfo [3];
			}
		}

		public int FreeResultMultiplier
		{
			get
			{
				return FreeGameInfo [4];
			}
		}

		//Bonus Game Info
		public int BonusGameScore
		{
			get
			{
                // Reads a fixed position of BonusGameInfo; the two accessors need at least two
                // entries.
                return BonusGameInfo [0];
			}
		}

		public int BonusGameType
		{
			get
			{
				return BonusGameInfo [1];
			}
		}

        public bool IsWinScore
        {
            get
            {
                return TotalScore > 0;
            }
        }

        public bool IsWinFree
        {
            get
            {
                return FreeGameCount > 0;
            }
        }

        public bool IsWinBonus
        {
            get
            {
                return BonusGameScore > 0;
            }
        }

        public bool IsWinJackpot
        {
            get
            {
                // Only the first jackpot entry decides, and an empty array counts as no jackpot.
                return (winJackpot.Length > 0 && winJackpot[0] > 0.0);
            }
        }

		public bool IsAnyWin
		{
			get
			{
				return IsWinScore || IsWinJackpot || IsWinFree || IsWinBonus;
			}
		}

		public bool IsWinFail
		{
			get
			{
				// Exact negation of IsAnyWin.
				return !IsWinScore && !IsWinJackpot && !IsWinFree && !IsWinBonus;
			}
		}

		public bool IsAnyEvent
		{
			get
			{
				// Unlike IsAnyWin, a plain score win does not count.
				return IsWinJackpot || IsWinBonus || IsWinFree;
			}
		}

		public bool IsAnyGameOnlyEvent
		{
			get
			{
				bool result = false;
				// A null grid means no event; any nonzero entry, even a negative one, ends both
				// loops at once.
				if (WinEventInfo != null)
				{
					for (int reel = 0; reel < WinEventInfo.Length; reel++)
					{
						for (int line = 0; line < WinEventInfo[reel].Length; line++)
						{
							if (WinEventInfo[reel][line] != 0)
							{
								result = true;
								break;
							}
						}
						if (result)
							break;
					}
				}
				return result;
			}
		}

		public bool IsSymbolEvent
		{
			get
			{
				for(int reel=0; reel<WinReelInfo.Length; ++reel)
				{
					foreach(long data in WinReelInfo[reel])
					{
						// Only positive values count here, unlike the nonzero test on
						// WinEventInfo.
						if(data > 0)
							return true;
					}
				}
				return false;
			}
		}


		public SlotInfoGameStart Copy()
		{
			return this.MemberwiseClone () as SlotInfoGameStart;
		}

		public void ClearInfo ()
		{
			TotalScore = 0;
			AddFreeResultScore = 0;
			// BetPerLine resets to 1, while every other number resets to 0.
			BetPerLine = 1;
			BaseMultiplier = 0;

			TotalFreeScore = 0;
			TotalFreeCount = 0;

			DisplaySymbolInfo = null;
			WinReelInfo = null;
			WinEventInfo = null;
			WinReelScore = null;
			WinLineScore = null;
			FreeGameInfo = null;
			BonusGameInfo = null;
			winJackpot = null;
		}
	}
}
