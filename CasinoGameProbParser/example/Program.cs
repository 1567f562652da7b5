/*
 * Plays the client side of one round. It builds an init and a spin as the server would hold them
 * and encodes both through SlotGameServer at crypto version 2. SlotGameParser decodes them, the
 * init first, and logs the spin through its Logger. The init and the spin are then handed to a
 * SlotGameModel in that order, and the spin's win flags and the model's per-line scores are
 * printed.
 */
using System;
using CasinoGameProbParser;
using GameServer;
using UnityEngine;

namespace CasinoGameProbParser.Example
{
    // 게임 클라이언트 역할: 서버 패킷을 디코딩하고 SlotGameModel에 넣는다.
    public static class Program
    {
        public static void Main()
        {
            // A 3 by 5 grid with three pay lines of five entries each; symbol 9 is the free symbol
            // and 10 the bonus symbol, which the displayed symbols below use.
            SlotInfoGameInit sentInit = new SlotInfoGameInit
            {
                version = 1, GameMode = SlotGameMode.SlotMode, Row = 3, Col = 5,
                WildIndexes = new[] { 0 }, SpecialIndexes = new int[0], FreeIndexes = new[] { 9 }, BonusIndexes = new[] { 10 },
                MainReelStrips = new[] { new[] { 0, 1, 2, 3, 9, 10 } }, FreeReelStrips = new[] { new[] { 0, 1, 2 } },
                PayLines = new[] { new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 } },
                lineStep = new[] { 10 }, probStep = new[] { 1.0f },
            };
            // Each WinLineScore row is a line number, one bit per winning column and a wild
            // multiplier, the layout the encoder documents; 0b00111 sets three column bits.
            SlotInfoGameStart sentSpin = new SlotInfoGameStart
            {
                version = 1, TotalScore = 80, BetPerLine = 10, BaseMultiplier = 1,
                DisplaySymbolInfo = new[] { new[] { 1, 2, 3, 4, 5 }, new[] { 0, 0, 0, 9, 1 }, new[] { 3, 2, 1, 0, 9 } },
                FreeGameInfo = new[] { 5, 1, 0, 2, 0 },
                BonusGameInfo = new[] { 0, 0 },
                WinReelInfo = new[] { new long[] { 0, 1, 0 }, new long[] { 0, 1, 0 }, new long[] { 0, 1, 0 }, new long[] { 0, 0, 0 }, new long[] { 0, 0, 0 } },
                WinEventInfo = new[] { new long[] { 0, SlotGameEvent.MakeEvent(SlotGameEvent.FreeSymbol, 5), 0 } },
                WinLineScore = new[] { new long[] { 2, 0b00111, 5 }, new long[] { 1, 0b00011, 3 } },
                winJackpot = new double[0],
            };

            // The init is decoded before the spin, as in the tests; the game ID comes from the
            // argument, since the encoder writes none.
            SlotInfoGameInit init = SlotGameParser.ParseGameInitFromBase64(SlotGameServer.EncodeGameInit(sentInit, 2), CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue);
            SlotInfoGameStart spin = SlotGameParser.ParseGameStartFromBase64(SlotGameServer.EncodeGameStart(sentSpin, 2));

            // Set before ShowStartInfoData so that its lines go to the console.
            SlotGameParser.Logger = Console.WriteLine;
            SlotGameParser.ShowStartInfoData(spin);

            SlotGameModel model = new GameObject("SlotGameModel").AddComponent<SlotGameModel>();
            model.SetGameInitInfo(init);
            model.SetGameStartInfo(spin);

            Console.WriteLine("IsWinScore " + spin.IsWinScore + ", IsWinFree " + spin.IsWinFree + ", IsWinBonus " + spin.IsWinBonus
                + ", IsWinJackpot " + spin.IsWinJackpot + ", IsAnyGameOnlyEvent " + spin.IsAnyGameOnlyEvent);
            foreach (LineScore lineScore in model.gameScore.lineScoreList)
            {
                Console.WriteLine("line " + lineScore.lineNum + " score " + lineScore.score + " count " + lineScore.count);
            }
        }
    }
}
