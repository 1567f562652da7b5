/*
 * Checks the slot client library end to end: Cryptogram and Serializer byte handling,
 * SlotGameEvent bit packing, restore data, Hashtable serialization, SlotInfoGameStart win flags
 * and extended info, and the SlotGameModel score table. The round-trip tests have SlotGameServer
 * encode a packet and SlotGameParser decode it, and each spin packet is parsed after an init
 * packet. Several tests go through SlotGameParser's static GameInitInfo and Logger. The class
 * therefore joins the shared Statics collection, which keeps xUnit from running it in parallel
 * with the other classes there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GameServer;
using UnityEngine;
using Xunit;

namespace CasinoGameProbParser.Tests
{
    [Collection("Statics")]
    public class CasinoGameProbParserTests
    {
        [Fact]
        public void CryptogramEncodeThenDecodeGivesTheInputBack()
        {
            // 307 bytes with a long run of zeros between non-zero ends, so each level has to
            // round-trip zeros as well as the byte values 0 and 255.
            byte[] input = new byte[] { 7, 0, 0, 9 }.Concat(new byte[300]).Concat(new byte[] { 255, 1, 0 }).ToArray();
            List<string> encoded = new List<string>();
            foreach (Cryptogram.CRYPT_LEVEL level in Enum.GetValues(typeof(Cryptogram.CRYPT_LEVEL)))
            {
                byte[] bytes = Cryptogram.EncodeData(input, level).ToArray();
                Assert.Equal(input, Cryptogram.DecodeData(bytes, level).ToArray());
                encoded.Add(Convert.ToBase64String(bytes));
            }
            // Expects exactly three different encodings among the levels, so the levels do not all
            // encode alike.
            Assert.Equal(3, encoded.Distinct().Count());
        }

        [Fact]
        public void SerializerReadsCollectionsByTheirLengthPrefixes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // An int collection prefixed by its byte count 8, holding 5 and -1.
            writer.Write(8); writer.Write(5); writer.Write(-1);
            // At offset 12 come a list count of 2, a list of 8 bytes holding 7L and a list of 0
            // bytes, which is 4 + 4 + 8 + 4 = 20 bytes.
            writer.Write(2); writer.Write(8); writer.Write(7L); writer.Write(0);
            byte[] data = stream.ToArray();

            List<int> ints = new List<int>();
            Assert.Equal(12, Serializer.ReadCollection(ref ints, data, 0));
            Assert.Equal(new[] { 5, -1 }, ints);
            List<List<long>> lists = new List<List<long>>();
            // ReadCollection returns the byte count it read, not the end offset: 20 at offset 12,
            // where the data ends at 32.
            Assert.Equal(20, Serializer.ReadCollection(ref lists, data, 12));
            Assert.Equal(new[] { 7L }, lists[0]);
            Assert.Empty(lists[1]);
            // A 6-byte span holds no whole number of ints and is expected to give null.
            Assert.Null(Serializer.GetInts(data, 0, 6));
        }

        [Fact]
        public void SlotGameEventPacksUpToThreeEvents()
        {
            long set = SlotGameEvent.AddEvent(0, SlotGameEvent.FreeSymbol, 10);
            set = SlotGameEvent.AddEvent(set, SlotGameEvent.AddSpin, 3);
            set = SlotGameEvent.AddEvent(set, SlotGameEvent.StickyWild, SlotGameEvent.NewStickyWild + 2);
            // The set already holds three events, so a fourth AddEvent is expected to return 0.
            Assert.Equal(0, SlotGameEvent.AddEvent(set, SlotGameEvent.AddScore, 1));
            Assert.Equal(3, SlotGameEvent.EventCount(set));
            Assert.Equal(3, SlotGameEvent.GetEventValue(SlotGameEvent.GetEvent(set, SlotGameEvent.AddSpin)));
            Assert.True(SlotGameEvent.HasEvent(set, SlotGameEvent.FreeSymbol));
            Assert.False(SlotGameEvent.HasEvent(set, SlotGameEvent.BonusSymbol));
            Assert.Equal(0, SlotGameEvent.GetEvent(set, SlotGameEvent.BonusSymbol));
            // An event value of 0x100 is expected to collapse to None rather than be stored.
            Assert.Equal(SlotGameEvent.None, SlotGameEvent.MakeEvent(SlotGameEvent.AddScore, 0x100));
            Assert.Equal(1234, SlotGameEvent.GetSymbolScore(SlotGameEvent.AddSymbolScore(set, 1234)));
            Assert.Equal(40000, SlotGameEvent.GetSymbolScore(SlotGameEvent.AddSymbolScore(set, 40000)));

            long sticky = SlotGameEvent.GetEvent(set, SlotGameEvent.StickyWild);
            // Adding NewStickyWild to the count marks a new sticky wild while GetStickyWildCount
            // still reads 2; a plain count of 2 is not new.
            Assert.True(SlotGameEvent.IsNewStickyWild(sticky));
            Assert.Equal(2, SlotGameEvent.GetStickyWildCount(sticky));
            Assert.False(SlotGameEvent.IsNewStickyWild(SlotGameEvent.MakeEvent(SlotGameEvent.StickyWild, 2)));
        }

        [Fact]
        public void RestoreDataParsesWithAndWithoutLengths()
        {
            SlotInfoGameRestore restore = new SlotInfoGameRestore();
            // GetBytes packs the step with both int lists, and the parse is expected to give all
            // three back.
            restore.ParseRestoreData(SlotInfoGameRestore.GetBytes(4, new[] { 10, -2 }, new[] { 7, 8, 9 }));
            Assert.Equal(4, restore.restoreStep);
            Assert.Equal(new[] { 10, -2 }, restore.GetRestoreDataToInt());
            Assert.Equal(new[] { 7, 8, 9 }, restore.questData);

            SlotInfoGameRestore older = new SlotInfoGameRestore();
            // The shorter form: byte 2 becomes restoreStep and the four bytes 5, 0, 0, 0 read as
            // one little-endian int 5, which leaves questData null.
            older.ParseRestoreData(new byte[] { 2, 5, 0, 0, 0 });
            Assert.Equal(2, older.restoreStep);
            Assert.Equal(new[] { 5 }, older.GetRestoreDataToInt());
            Assert.Null(older.questData);
        }

        [Fact]
        public void SerializeRoundTripsOnlyAllowedTypes()
        {
            Hashtable hash = new Hashtable { { "score", 150L }, { "lines", new[] { 1, 2 } }, { "name", "slot" } };
            // A long, an int array and a string are expected to come back with their types and
            // values.
            Hashtable back = SlotGameParser.Deserialize(SlotGameParser.Serialize(hash));
            Assert.Equal(150L, back["score"]);
            Assert.Equal(new[] { 1, 2 }, back["lines"]);
            Assert.Equal("slot", back["name"]);

            byte[] other = SlotGameParser.Serialize(new Hashtable { { "uri", new Uri("http://localhost/") } });
            // A Uri serializes, but deserializing it is expected to throw SerializationException,
            // so Deserialize accepts only some value types.
            Assert.Throws<SerializationException>(() => SlotGameParser.Deserialize(other));
        }

        /// <summary>
        /// Builds a spin in which every win source is set from value, so 1 gives a win in each and
        /// 0 a loss; WinEventInfo stays null on a loss.
        /// </summary>
        static SlotInfoGameStart Spin(long score, int value)
        {
            return new SlotInfoGameStart
            {
                TotalScore = score,
                FreeGameInfo = new[] { value, 0, 0, 0, 0 },
                BonusGameInfo = new[] { value, 0 },
                winJackpot = new double[] { value },
                WinReelInfo = new[] { new long[] { 0, value } },
                WinEventInfo = value > 0 ? new[] { new long[] { 0, value } } : null,
            };
        }

        [Fact]
        public void WinFlagsOnAWinAndOnALoss()
        {
            SlotInfoGameStart win = Spin(50, 1);
            Assert.True(win.IsWinScore && win.IsWinFree && win.IsWinBonus && win.IsWinJackpot);
            Assert.True(win.IsAnyWin && win.IsAnyGameOnlyEvent && win.IsSymbolEvent);
            Assert.False(win.IsWinFail);

            SlotInfoGameStart loss = Spin(0, 0);
            Assert.False(loss.IsWinScore || loss.IsWinFree || loss.IsWinBonus || loss.IsWinJackpot);
            Assert.False(loss.IsAnyWin || loss.IsAnyGameOnlyEvent || loss.IsSymbolEvent);
            Assert.True(loss.IsWinFail);
            // winJackpot held one zero until now, and an empty array must also count as no
            // jackpot.
            loss.winJackpot = new double[0];
            Assert.False(loss.IsWinJackpot);
        }

        [Fact]
        public void ExtendReadsFreeMultipliersSuperRisingAndPearlBonus()
        {
            SlotInfoGameStart free = new SlotInfoGameStart { FreeGameInfo = new[] { 5, 1, 0, 3, 321 } };
            // The expected 1, 2, 3 are the decimal digits of 321 read from the ones place, and 3
            // also sits at index 3.
            Assert.Equal(new[] { 1, 2, 3 }, free.GetFreeResultMultiplierList());

            // Nine 3-bit fields from the lowest bits up, and the expected grid reads them three
            // per row in that order.
            int grid = 1 | 2 << 3 | 3 << 6 | 4 << 9 | 5 << 12 | 6 << 15 | 7 << 18 | 0 << 21 | 1 << 24;
            SlotInfoGameStart rising = new SlotInfoGameStart { BonusGameInfo = new[] { 1, 0, 0, grid } };
            List<List<List<int>>> symbols = rising.GetSuperRisingBonusSymbolList();
            Assert.Single(symbols);
            Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7, 0, 1 } }, symbols[0].Select(row => row.ToArray()));

            // Index 2 packs 3 above bit 16 and 0b101 below it. With a bet of 10 the expected score
            // entry is 3 × 10 = 30 and the total is 7 × 10 = 70. The first reel row marks with 13
            // the columns whose low bits are set.
            SlotInfoGameStart pearl = new SlotInfoGameStart { BonusGameInfo = new[] { 1, 1, (3 << 16) | 0b101, 7 } };
            Dictionary<string, object> bonus = pearl.GetPearlBonusInfo(10);
            Assert.Equal(70L, bonus["total_score"]);
            Assert.Equal(new[] { 30 }, (List<int>)bonus["score_info"]);
            List<List<int>> reels = ((List<List<List<int>>>)bonus["reel_info"])[0];
            Assert.Equal(new[] { 13, 0, 13, 0, 0 }, reels[0]);
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, reels[1]);
        }

        [Fact]
        public void SlotGameModelBuildsAndClonesItsScoreTable()
        {
            SlotGameModel model = new GameObject("model").AddComponent<SlotGameModel>();
            model.SetGameInitInfo(new SlotInfoGameInit { FreeIndexes = new[] { 9 }, BonusIndexes = new[] { 10 } });
            model.SetGameStartInfo(new SlotInfoGameStart { WinLineScore = new[] { new long[] { 1, 50, 1, 1, 0, 0 }, new long[] { 2, 30, 1, 1, 1, 0 } } });
            Assert.Equal(new[] { 1, 2 }, model.gameScore.lineScoreList.Select(line => line.lineNum));
            Assert.Equal(new[] { 50L, 30L }, model.gameScore.lineScoreList.Select(line => line.score));

            SlotGameModel clone = (SlotGameModel)model.Clone();
            Assert.Equal("model", clone.gameObject.name);
            // The clone holds its own LineScore objects, with the same values.
            Assert.NotSame(model.gameScore.lineScoreList[0], clone.gameScore.lineScoreList[0]);
            Assert.Equal(50, clone.gameScore.lineScoreList[0].score);
            Assert.Equal(model.gameStartInfo.WinLineScore, clone.gameStartInfo.WinLineScore);
            // 9 and 10 are the init's FreeIndexes and BonusIndexes, and neither is taken for the
            // other.
            Assert.True(model.IsFreeSymbol(9) && model.IsBonusSymbol(10));
            Assert.False(model.IsFreeSymbol(10) || model.IsBonusSymbol(9));
        }

        /// <summary>
        /// Two bonus indexes, two main reels and two steps, so that lists of more than one entry
        /// have to round-trip.
        /// </summary>
        static SlotInfoGameInit Init()
        {
            return new SlotInfoGameInit
            {
                version = 3, GameMode = SlotGameMode.PickemMode, Row = 3, Col = 5,
                WildIndexes = new[] { 0 }, SpecialIndexes = new int[0], FreeIndexes = new[] { 9 }, BonusIndexes = new[] { 10, 11 },
                MainReelStrips = new[] { new[] { 1, 2, 3 }, new[] { 4, 5 } }, FreeReelStrips = new[] { new[] { 6 } },
                PayLines = new[] { new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 } },
                lineStep = new[] { 10, 20 }, probStep = new[] { 0.5f, 0.25f },
            };
        }

        /// <summary>
        /// Gathers the init fields in a fixed order so that one Assert.Equal compares them all,
        /// with arrays compared by content.
        /// </summary>
        static object[] Fields(SlotInfoGameInit info)
        {
            return new object[] { info.version, info.GameMode, info.Row, info.Col, info.WildIndexes, info.SpecialIndexes, info.FreeIndexes,
                info.BonusIndexes, info.MainReelStrips, info.FreeReelStrips, info.PayLines, info.lineStep, info.probStep };
        }

        [Fact]
        public void GameInitDecodesWhatTheServerSent()
        {
            SlotInfoGameInit init = SlotGameParser.ParseGameInitFromBase64(SlotGameServer.EncodeGameInit(Init(), 2), CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue);
            Assert.Equal(Fields(Init()), Fields(init));
            // PayLineCount 3 matches the three PayLines.
            Assert.Equal(CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue, init.GameID);
            Assert.Equal(3, init.PayLineCount);
            Assert.Same(init, SlotGameParser.GameInitInfo);

            // An empty string and three stray bytes are expected to give null, and a failed parse
            // leaves GameInitInfo null instead of the init parsed above.
            Assert.Null(SlotGameParser.ParseGameInitFromBase64("", CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue));
            Assert.Null(SlotGameParser.ParseGameInitFromByteArray(new byte[] { 1, 2, 3 }, CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue));
            Assert.Null(SlotGameParser.GameInitInfo);
        }

        /// <summary>
        /// In these values the total bet works out to 30: version 1 turns 60, 90 and 120 into 2, 3
        /// and 4, and WinReelScore is WinReelInfo times 30.
        /// </summary>
        static SlotInfoGameStart RawSpin()
        {
            return new SlotInfoGameStart
            {
                version = 7, TotalScore = 500, TotalFreeScore = 40, AddFreeResultScore = 5, BetPerLine = 10, BaseMultiplier = 2, TotalFreeCount = 4,
                DisplaySymbolInfo = new[] { new[] { 1, 2, 3, 4, 5 }, new[] { 6, 7, 8, 9, 10 }, new[] { 0, 1, 2, 3, 4 } },
                FreeGameInfo = new[] { 3, 2, 60, 3, 0 },
                BonusGameInfo = new[] { 90, 1, 2, -1, 120 },
                WinReelInfo = new[] { new long[] { 1, 0, 0 }, new long[] { 1, 0, 0 }, new long[] { 0, 2, 0 }, new long[] { 0, 0, 0 }, new long[] { 0, 0, 3 } },
                WinEventInfo = new[] { new long[] { 0, 513, 0 } },
                WinLineScore = new[] { new long[] { 1, 0b111, 5 }, new long[] { 2, 0b110, 0 } },
                winJackpot = new[] { 1.5 },
            };
        }

        static SlotInfoGameStart SpinAfterInit(byte cryptoVersion)
        {
            SlotGameParser.ParseGameInitFromBase64(SlotGameServer.EncodeGameInit(Init(), cryptoVersion), CasinoGameInfo.SlotGameID.Line3x5_25_BlueBlue);
            // The init is parsed first with the same crypto version, and the spin is parsed after
            // it.
            return SlotGameParser.ParseGameStartFromBase64(SlotGameServer.EncodeGameStart(RawSpin(), cryptoVersion));
        }

        [Fact]
        public void GameStartDecodesScoresLinesAndEvents()
        {
            SlotInfoGameStart sent = RawSpin();
            SlotInfoGameStart spin = SpinAfterInit(2);
            // RealTotalScore 505 is TotalScore 500 plus AddFreeResultScore 5.
            Assert.Equal(new object[] { 7, 500L, 40L, 5L, 10, 2, 4, 505L },
                new object[] { spin.version, spin.TotalScore, spin.TotalFreeScore, spin.AddFreeResultScore, spin.BetPerLine, spin.BaseMultiplier, spin.TotalFreeCount, spin.RealTotalScore });
            Assert.Equal(sent.DisplaySymbolInfo, spin.DisplaySymbolInfo);
            Assert.Equal(sent.WinReelInfo, spin.WinReelInfo);
            Assert.Equal(sent.WinEventInfo, spin.WinEventInfo);
            // Only the first five WinReelScore rows, one per sent reel row, are compared, each
            // entry times 30.
            Assert.Equal(sent.WinReelInfo.Select(row => row.Select(value => value * 30)), spin.WinReelScore.Take(5));
            // The encoder packs the sent rows {1, 0b111, 5} and {2, 0b110, 0} into a pair of
            // ushorts each, and they are expected back as these six-entry rows with the score
            // after the line number.
            Assert.Equal(new[] { new long[] { 1, 50, 1, 1, 0, 0 }, new long[] { 2, 0, 1, 1, 0, 0 } }, spin.WinLineScore);
            Assert.Equal(sent.FreeGameInfo, spin.FreeGameInfo);
            Assert.Equal(sent.BonusGameInfo, spin.BonusGameInfo);
            Assert.Equal(sent.winJackpot, spin.winJackpot);
        }

        [Fact]
        public void CryptoVersionOneDividesFreeAndBonusScoresByTheTotalBet()
        {
            SlotInfoGameStart spin = SpinAfterInit(1);
            // A crypto version 1 packet carries no version field, so version stays 0; TotalScore
            // is not divided.
            Assert.Equal(0, spin.version);
            // FreeGameInfo index 2 (60) and BonusGameInfo indexes 0 and 4 (90 and 120) are divided
            // by the total bet of 30, and the other entries pass through unchanged.
            Assert.Equal(new[] { 3, 2, 2, 3, 0 }, spin.FreeGameInfo);
            Assert.Equal(new[] { 3, 1, 2, -1, 4 }, spin.BonusGameInfo);
            Assert.Equal(500, spin.TotalScore);
        }

        [Fact]
        public void ShowStartInfoDataWritesThroughTheLogger()
        {
            SlotInfoGameStart spin = SpinAfterInit(2);
            List<string> lines = new List<string>();
            // Logger is static, so it is set for this test only and reset in finally even when a
            // call throws.
            SlotGameParser.Logger = message => lines.Add(message.ToString());
            try
            {
                SlotGameParser.ShowStartInfoData(spin);
            }
            finally
            {
                SlotGameParser.Logger = null;
            }
            Assert.Contains("TotalScore : 500", lines);
            // WinLineScore is logged as one string, with rows joined by newlines and entries by
            // commas.
            Assert.Contains("1, 50, 1, 1, 0, 0\n2, 0, 1, 1, 0, 0", lines);
            Assert.Contains("BonusGameInfo : 90, 1, 2, -1, 120", lines);
        }
    }
}
