/*
 * Turns server payloads into slot game data. Base64 text is decoded to bytes, the bytes are
 * decrypted through Cryptogram, and Serializer reads the fields one after another, each read
 * advancing a shared offset. The init parse stores its result in the static GameInitInfo, and a
 * later start parse takes the pay line count from it, so init must be parsed before start for bet
 * amounts to come out right. Every step logs through the optional Logger delegate. The file also
 * holds Hashtable binary serialization limited by a type binder, plus array-joining ToString
 * extensions used by the logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using static CasinoGameProbParser.CasinoGameInfo;

namespace CasinoGameProbParser
{
    /// <summary>
    /// 슬롯 게임 파서 스태틱 클래스.
    /// 파서와 게임의 준비,로그 등의 간소화를 제공.
    /// </summary>
    public static class SlotGameParser
    {
        // 로그 출력을 위임받은 오브젝트.
        static Action<object> logger = null;

        // 로그 오브젝트.
        public static Action<object> Logger {
            get { return logger;  }
            set { logger = value; }
        }

        /// <summary>
        /// 로그를 출력.
        /// </summary>
        public static void Log(object msg)
        {
            // With no Logger assigned, every message is dropped and parsing still runs.
            if (Logger != null)
            {
                Logger(msg);
            }
        }

		/// <summary>
		/// Set by every ParseGameInitFromByteArray call, to null when that parse fails.
		/// ParseGameStartFromByteArray reads it to replace its payLineCount argument.
		/// </summary>
		public static SlotInfoGameInit GameInitInfo = null;

        /// <summary>
        /// byte Hash 형식으로 직렬화화.
        /// </summary>
        public static byte[] Serialize(Hashtable hash)
        {
            byte[] rt = null;
            MemoryStream ms = new MemoryStream();

            // If the formatter throws, the finally block still runs ToArray and Close, but the
            // rethrow means the caller never receives those bytes.
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(ms, hash);
            }
            catch (SerializationException e)
            {
                Log("Failed to serialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                // The buffer is copied out before the stream is closed, on success and on failure
                // alike.
                rt = ms.ToArray();
                ms.Close();
            }
            return rt;
        }

        /// <summary>
        /// byte Hash 형식으로 역직렬화.
        /// </summary>
        public static Hashtable Deserialize(byte[] serialized)
        {
            Hashtable rt = null;
            MemoryStream ms = new MemoryStream(serialized);

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder is attached before Deserialize so that every type name in the stream
                // goes through BindToType. A rejected name throws SerializationException, which is
                // logged and rethrown below.
                bf.Binder = new HashtableBinder();
                // If the root object is another allowed type, such as an ArrayList, this cast
                // throws InvalidCastException, which the catch below does not handle.
                rt = (Hashtable)bf.Deserialize(ms);
            }
            catch (SerializationException e)
            {
                Log("Failed to deserialize. Reason: " + e.Message);
                throw;
            }
            finally
            {
                ms.Close();
            }

            return rt;
        }

        /// <summary>
        /// 역직렬화 시 허용된 타입만 바인딩.
        /// </summary>
        private sealed class HashtableBinder : SerializationBinder
        {
            /// <summary>
            /// Element types that BindToType accepts. An array of any of these, nested to any
            /// depth, is accepted too, because the check unwraps array types first.
            /// </summary>
            static readonly Type[] AllowedTypes =
            {
                typeof(Hashtable), typeof(ArrayList), typeof(string), typeof(bool),
                typeof(byte), typeof(sbyte), typeof(char), typeof(short), typeof(ushort),
                typeof(int), typeof(uint), typeof(long), typeof(ulong),
                typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(object)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError set to false, a name that cannot be resolved gives null, and
                // the check below rejects it.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                Type elementType = type;
                // Example: a stream naming System.Int32[][] unwraps twice to Int32, which is
                // listed, so the full jagged array type is returned.
                while (elementType != null && elementType.IsArray)
                {
                    elementType = elementType.GetElementType();
                }
                if (elementType == null || Array.IndexOf(AllowedTypes, elementType) < 0)
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }
        }

        /// <summary>
        /// base64로 인코딩된 게임 초기 정보를 SlotInfoGameInit 구조체로 디코딩한다.
        /// </summary>
        public static SlotInfoGameInit ParseGameInitFromBase64(string inData, SlotGameID gameID)
        {
            // Null or empty text returns null without touching GameInitInfo. Malformed base64
            // makes Convert.FromBase64String throw FormatException, which this method does not
            // catch.
            if (string.IsNullOrEmpty(inData))
            {
                return null;
            }

            byte[] array = Convert.FromBase64String (inData);
            return ParseGameInitFromByteArray(array, gameID);
        }

        /// <summary>
        /// base64로 인코딩된 게임 정보를 SlotInfoGameStart 구조체로 디코딩한다.
        /// </summary>
        public static SlotInfoGameStart ParseGameStartFromBase64(string inData, int payLineCount = 0)
        {
            // Same contract as the init variant. The byte parser replaces payLineCount whenever
            // GameInitInfo is set.
            if (string.IsNullOrEmpty(inData))
            {
                return null;
            }

			byte[] array = Convert.FromBase64String (inData);
            return ParseGameStartFromByteArray(array, payLineCount);
        }

        /// <summary>
        /// 바이트배열로된 게임 초기정보를 SlotInfoGameInit 구조체로 디코딩.
        /// </summary>
        /// <param name="inData">인코딩된 바이트배열.</param>
        public static SlotInfoGameInit ParseGameInitFromByteArray(byte[] inData, SlotGameID gameID)
        {
            int offset = 0;
            SlotInfoGameInit gameInfo = new SlotInfoGameInit();

            // Any exception from decryption or from a read is logged and turns the result into
            // null, so callers get either a complete object or null.
            try
            {
                Log("================ <Parse Begin> GameInit =================");
                Cryptogram.ShowBytes(inData);
                byte[] decodedInData = Cryptogram.DecodeData(inData, Cryptogram.CRYPT_LEVEL.LEVEL_3).ToArray();
                Cryptogram.ShowBytes(decodedInData);

                // parse
                offset = 0;
                // The reads follow the payload layout in order, and each one adds its returned
                // size to offset, so inserting, dropping or reordering a read shifts every later
                // field. totalBytes, cryptoVersion and cryptoSymbol are only logged, but their
                // reads are still needed to step past them.
                int totalBytes = 0;         offset += Serializer.ReadData(ref totalBytes, decodedInData, offset);
                Log("Total Bytes is "+totalBytes);

                byte cryptoVersion = 0;     offset += Serializer.ReadData(ref cryptoVersion, decodedInData, offset);
                Log("Crypto Version is "+cryptoVersion);

                int version = 0;            offset += Serializer.ReadData(ref version, decodedInData, offset);
                Log("Version is "+version);

                int gameMode = 0;           offset += Serializer.ReadData(ref gameMode, decodedInData, offset);
                Log("GameMode is "+gameMode);

                int row = 0;                offset += Serializer.ReadData(ref row, decodedInData, offset);
                Log("row is "+row);

                int col = 0;                offset += Serializer.ReadData(ref col, decodedInData, offset);
				Log("col is "+col);

                byte cryptoSymbol = 0;      offset += Serializer.ReadData(ref cryptoSymbol, decodedInData, offset);
				Log("Crypto Symbol is "+cryptoSymbol);

                List<int> wildSymbol = new List<int>();         offset += Serializer.ReadCollection(ref wildSymbol, decodedInData, offset);
				Log("wildSymbol is "+wildSymbol.ToArray().ToString(", "));

                List<int> specialSymbol = new List<int>();      offset += Serializer.ReadCollection(ref specialSymbol, decodedInData, offset);
				Log("specialSymbol is "+specialSymbol.ToArray().ToString(", "));

                List<int> freeSymbol = new List<int>();         offset += Serializer.ReadCollection(ref freeSymbol, decodedInData, offset);
				Log("freeSymbol is "+freeSymbol.ToArray().ToString(", "));

                List<int> bonusSymbol = new List<int>();        offset += Serializer.ReadCollection(ref bonusSymbol, decodedInData, offset);
				Log("bonusSymbol is "+bonusSymbol.ToArray().ToString(", "));

                // Nested lists become jagged arrays below, one inner array per strip or pay line,
                // with lengths as sent.
                List<List<int>> dispReelStrip = new List<List<int>>();  offset += Serializer.ReadCollection(ref dispReelStrip, decodedInData, offset);
                foreach (var list in dispReelStrip)
                {
					Log("dispReelStrip is "+list.ToArray().ToString(", "));
                }

                List<List<int>> dispFreeStrip = new List<List<int>>();  offset += Serializer.ReadCollection(ref dispFreeStrip, decodedInData, offset);
                foreach (var list in dispFreeStrip)
                {
					Log("dispFreeStrip is "+list.ToArray().ToString(", "));
                }

                List<List<int>> payLine = new List<List<int>>();        offset += Serializer.ReadCollection(ref payLine, decodedInData, offset);
                foreach (var list in payLine)
                {
					Log("payLine is "+list.ToArray().ToString(", "));
                }

                List<int> lineStep = new List<int>();           offset += Serializer.ReadCollection(ref lineStep, decodedInData, offset);
				Log("lineStep is "+lineStep.ToArray().ToString(", "));

                List<float> probStep = new List<float>();       offset += Serializer.ReadCollection(ref probStep, decodedInData, offset);
				Log("probStep is "+probStep.ToArray().ToString(", "));

                // getting
                gameInfo.version = version;
                // GameID comes from the caller, not from the payload.
                gameInfo.GameID = gameID;
                // The integer is cast to the enum without a range check, so a value outside the
                // enum is stored unchanged.
                gameInfo.GameMode = (SlotGameMode)gameMode;
                gameInfo.Row = row;
                gameInfo.Col = col;
                gameInfo.WildIndexes = wildSymbol.ToArray();
                gameInfo.SpecialIndexes = specialSymbol.ToArray();
                gameInfo.FreeIndexes = freeSymbol.ToArray();
                gameInfo.BonusIndexes = bonusSymbol.ToArray();
                gameInfo.MainReelStrips = dispReelStrip.Select(x => x.ToArray()).ToArray();
                gameInfo.FreeReelStrips = dispFreeStrip.Select(x => x.ToArray()).ToArray();
                gameInfo.PayLines = payLine.Select(x => x.ToArray()).ToArray();
                gameInfo.lineStep = lineStep.ToArray();
                gameInfo.probStep = probStep.ToArray();
                Log("================ <Parse End> GameInit =================");
            }
            catch (Exception e)
            {
                Log("ParseGameInit Exception,  " + e.Message);
                gameInfo = null;
            }

			// Assigned after the try, so a failed parse also clears the shared init info, and
			// later start parses then use their own payLineCount argument.
			GameInitInfo = gameInfo;

            return gameInfo;
        }

        /// <summary>
        /// 바이트 배열로 된 게임 정보를 SlotInfoGameStart 구조체로 디코딩.
        /// </summary>
        /// <param name="inData">인코딩된 바이트배열.</param>
        /// <param name="payLineCount">페이라인 수.</param>
        public static SlotInfoGameStart ParseGameStartFromByteArray(byte[] inData, int payLineCount = 0)
        {
            int offset = 0;
            SlotInfoGameStart gameInfo = new SlotInfoGameStart();

            try
            {
                Log("================ <Parse Begin> GameStart =================");
                Cryptogram.ShowBytes(inData);
                byte[] decodedInData = Cryptogram.DecodeData(inData, Cryptogram.CRYPT_LEVEL.LEVEL_3).ToArray();
                Cryptogram.ShowBytes(decodedInData);

                // parse
                offset = 0;
                // Same layout rules as the init parse: every read advances offset by its returned
                // size.
                int totalBytes = 0;         offset += Serializer.ReadData(ref totalBytes, decodedInData, offset);
				Log("totalBytes is "+totalBytes);

                byte cryptoVersion = 0;     offset += Serializer.ReadData(ref cryptoVersion, decodedInData, offset);
                Log("Crypto Version is "+cryptoVersion);

                int version = 0;
                // The version field is present only when cryptoVersion is greater than 1. For
                // version 1 payloads it is not read and version stays 0.
                if (cryptoVersion > 1)
                {
                    offset += Serializer.ReadData(ref version, decodedInData, offset);
                    Log("version is "+version);
                }

                long totalScore = 0;        offset += Serializer.ReadData(ref totalScore, decodedInData, offset);
				Log("totalScore is "+totalScore);

                long totalFreeScore = 0;    offset += Serializer.ReadData(ref totalFreeScore, decodedInData, offset);
                Log("totalFreeScore is "+totalFreeScore);

                long addFreeResultScore = 0;    offset += Serializer.ReadData(ref addFreeResultScore, decodedInData, offset);
                Log("addFreeResultScore is "+addFreeResultScore);

                byte cryptoSymbol = 0;      offset += Serializer.ReadData(ref cryptoSymbol, decodedInData, offset);
                Log("cryptoSymbol is "+cryptoSymbol);

                int betPerLine = 0;         offset += Serializer.ReadData(ref betPerLine, decodedInData, offset);
				Log("betPerLine is "+betPerLine);

				int baseMultiplier = 0;  offset += Serializer.ReadData(ref baseMultiplier, decodedInData, offset);
				Log("baseMultiplier is "+baseMultiplier);

                int totalFreeCount = 0;     offset += Serializer.ReadData(ref totalFreeCount, decodedInData, offset);
				Log("totalFreeCount is "+totalFreeCount);

                // Symbol ids arrive as bytes and are widened to int further down.
                List<List<byte>> dispSymbolInfo = new List<List<byte>>();   offset += Serializer.ReadCollection(ref dispSymbolInfo, decodedInData, offset);
                foreach (var list in dispSymbolInfo)
                {
					Log("dispSymbolInfo is "+list.ToArray().ToString(", "));
                }

                List<int> missionIndex = new List<int>();   offset += Serializer.ReadCollection(ref missionIndex, decodedInData, offset);
				Log("missionIndex is "+missionIndex.ToArray().ToString(", "));

                List<int> winFreeInfo = new List<int>();    offset += Serializer.ReadCollection(ref winFreeInfo, decodedInData, offset);
                Log("winFreeInfo is " + winFreeInfo.ToArray().ToString(", "));

                List<int> winBonusInfo = new List<int>();   offset += Serializer.ReadCollection(ref winBonusInfo, decodedInData, offset);
                Log("winBonusInfo is " + winBonusInfo.ToArray().ToString(", "));

                List<List<long>> winReelInfo = new List<List<long>>();  offset += Serializer.ReadCollection(ref winReelInfo, decodedInData, offset);
                foreach (var list in winReelInfo)
                {
					Log("winReelInfo is "+list.ToArray().ToString(", "));
                }

                List<List<ushort>> winLineScore = new List<List<ushort>>(); offset += Serializer.ReadCollection(ref winLineScore, decodedInData, offset);
                foreach (var list in winLineScore)
                {
					Log("winLineScore is "+list.ToArray().ToString(", "));
                }

                List<double> winJackpot = new List<double>();   offset += Serializer.ReadCollection(ref winJackpot, decodedInData, offset);
				Log("winJackpot is "+winJackpot.ToArray().ToString(", "));

                // getting
                gameInfo.version = version;
                // After a successful init parse, its pay line count replaces the argument.
                // Example: betPerLine 10 with 25 pay lines gives totalBet 250; with no init info
                // and the default argument 0, totalBet is 0.
                if(GameInitInfo != null)
                {
                    payLineCount = GameInitInfo.PayLineCount;
                }
                int totalBet = betPerLine * payLineCount;

                gameInfo.DisplaySymbolInfo = dispSymbolInfo.Select(x => x.Select(symbol => (int)symbol).ToArray()).ToArray();
                gameInfo.WinReelInfo = winReelInfo.Select(x => x.ToArray()).ToArray();
                gameInfo.WinEventInfo = null;

                // The length of the first display row sets how many WinReelInfo entries stay reel
                // entries, and any beyond that move to WinEventInfo. Example: a first row of 5
                // with 7 WinReelInfo entries leaves 5 reel entries and 2 event entries. An empty
                // display list throws here, and the result is null.
                int row = gameInfo.DisplaySymbolInfo[0].Length;
                if (gameInfo.WinReelInfo.Length > row)
                {
                    int count = gameInfo.WinReelInfo.Length - row;

                    gameInfo.WinEventInfo = new long[count][];
                    Array.Copy(gameInfo.WinReelInfo, row, gameInfo.WinEventInfo, 0, count);
                    Array.Resize(ref gameInfo.WinReelInfo, row);
                }
                // Built from the list before the split, so WinReelScore has one row for each
                // original WinReelInfo entry, event rows included, with every value multiplied by
                // totalBet.
                gameInfo.WinReelScore = winReelInfo.Select(x => x.Select(score => score * totalBet).ToArray()).ToArray();

                // Number of low-byte bits unpacked into column values for each line below.
                int col = gameInfo.DisplaySymbolInfo[0].Length;
                // Rewrites each line entry in place. The high byte of the first value becomes
                // entry 0, and each bit of the low byte becomes one column value: the first set
                // bit takes the wild multiplier, or 256 when that is 0; later set bits become 1
                // and clear bits 0. Example with col 5 and entry [0x0305, 2]: high byte 3 and low
                // bits 00101 give [3, 2, 0, 1, 0, 0]. Each entry needs at least two values,
                // otherwise list[1] throws.
                for (int i = 0; i < winLineScore.Count; i++)
                {
                    var list = winLineScore[i];

                    ushort pack = list[0];
                    int highByte = ((pack & 0xFF00) >> 8);
                    int lowByte = ((pack & 0x00FF));
                    list[0] = (ushort)highByte;

                    ushort wildMul = list[1];
                    bool mulApplied = false;
                    for (int k = 0; k < col; k++)
                    {
                        ushort mul = (ushort)((lowByte >> k) & 1);
                        if (!mulApplied && mul > 0)
                        {
                            if (wildMul > 0)
                            {
                                mul = wildMul;
                            }
                            // 256 marks a first hit that has no wild multiplier; the next pass
                            // turns it into 1.
                            if (wildMul == 0)
                            {
                                mul = 256;
                            }
                            mulApplied = true;
                        }
                        if (k == 0)
                        {
                            list[1] = mul;
                        }
                        else
                        {
                            list.Add(mul);
                        }
                    }
                }

                gameInfo.WinLineScore = winLineScore.Select(x => x.Select(score => (long)score).ToArray()).ToArray();
                // Only the first positive value after index 0 changes: the 256 marker becomes 1,
                // and any other value is multiplied by betPerLine. Example: [3, 2, 0, 1, 0, 0]
                // with betPerLine 10 becomes [3, 20, 0, 1, 0, 0].
                for (int i = 0; i < gameInfo.WinLineScore.Length; i++)
                {
                    for (int j = 1; j < gameInfo.WinLineScore[i].Length; j++)
                    {
                        if (gameInfo.WinLineScore[i][j] > 0)
                        {
                            if (gameInfo.WinLineScore[i][j] == 256)
                            {
                                gameInfo.WinLineScore[i][j] = 1;
                                break;
                            }
                            gameInfo.WinLineScore[i][j] = gameInfo.WinLineScore[i][j] * betPerLine;
                            break;
                        }
                    }
                }

                gameInfo.FreeGameInfo = winFreeInfo.ToArray();
                gameInfo.BonusGameInfo = winBonusInfo.ToArray();

                // For version 1 payloads only, FreeGameInfo[2] (when positive) and the
                // BonusGameInfo entries are divided by totalBet using integer division, so
                // remainders are dropped. A zero totalBet throws DivideByZeroException here, and
                // the catch turns that into a null result.
                if (cryptoVersion == 1)
                {
                    if (gameInfo.FreeGameInfo.Length > 2)
                    {
                        if (gameInfo.FreeGameInfo[2] > 0)
                        {
                            gameInfo.FreeGameInfo[2] = gameInfo.FreeGameInfo[2] / totalBet;
                        }
                    }

                    for (int i = 0; i < gameInfo.BonusGameInfo.Length; i++)
                    {
                        // Indexes 1 and 2 and the values -1 to -4 are kept as sent. Example: with
                        // totalBet 250, both 1000 and 1100 become 4.
                        if (i == 1 || i == 2) continue;
                        if (gameInfo.BonusGameInfo[i] == -1
                            || gameInfo.BonusGameInfo[i] == -2
                            || gameInfo.BonusGameInfo[i] == -3
                            || gameInfo.BonusGameInfo[i] == -4) continue;
                        gameInfo.BonusGameInfo[i] = gameInfo.BonusGameInfo[i] / totalBet;
                    }
                }

                gameInfo.winJackpot = winJackpot.ToArray();
                gameInfo.TotalScore = totalScore;
                gameInfo.TotalFreeScore = totalFreeScore;
                gameInfo.AddFreeResultScore = addFreeResultScore;
                gameInfo.BetPerLine = betPerLine;
                gameInfo.BaseMultiplier = baseMultiplier;
                gameInfo.TotalFreeCount = totalFreeCount;
                Log("================ <Parse End> GameStart =================");
            }
            catch (Exception e)
            {
                // Any failure drops the whole result instead of returning partial data.
                Log("ParseGameStart Exception,  " + e.Message);
                gameInfo = null;
            }

            return gameInfo;
        }

        /// <summary>
        /// Expects a fully parsed info: passing null, or a result whose arrays are null, throws,
        /// because only WinEventInfo is checked for null.
        /// </summary>
        public static void ShowStartInfoData(SlotInfoGameStart info)
        {
            Log("================ <Show Info Begin> GameStart =================");

            Log("TotalScore : " + info.TotalScore);
            Log("TotalFreeScore : " + info.TotalFreeScore);
            Log("TotalFreeCount : " + info.TotalFreeCount);
            Log("AddFreeResultScore : " + info.AddFreeResultScore);
            Log("BaseMultiplier : " + info.BaseMultiplier);
            Log("Real TotalScore : " + info.RealTotalScore);

            Log("DisplaySymbolInfo : ");
            Log(info.DisplaySymbolInfo.ToString(", ", "\n"));

            Log("WinReelInfo : ");
            Log(info.WinReelInfo.ToString(", ", "\n"));

            if (info.WinEventInfo != null)
            {
                Log("WinEventInfo : ");
                Log(info.WinEventInfo.ToString(", ", "\n"));
            }
            else
            {
                Log("WinEventInfo is null.");
            }

            Log("WinReelScore : ");
            Log(info.WinReelScore.ToString(", ", "\n"));

            Log("WinLineScore : ");
            Log(info.WinLineScore.ToString(", ", "\n"));

            Log("FreeGameInfo : " + info.FreeGameInfo.ToString(", "));
            Log("BonusGameInfo : " + info.BonusGameInfo.ToString(", "));

            Log("================ <Show Info End> GameStart =================");
        }

        /// <summary>
        /// Joins the items with token and adds no token after the last one. For example, 1, 2 and 3
        /// give "1, 2, 3", and an empty array gives an empty string.
        /// </summary>
        public static string ToString<T>(this T[] array, string token = ", ") where T:IComparable
        {
            string str = string.Empty;

            for (int i = 0; i < array.Length; i++)
            {
                str += array[i];
                if ((i + 1) < array.Length)
                {
                    str += token;
                }
            }

            return str;
        }

        /// <summary>
        /// Joins each inner array with tokenFirst, then joins the rows with tokenSecond, so rows
        /// {1, 2} and {3} give "1, 2", a newline, then "3". A null inner array throws.
        /// </summary>
        public static string ToString<T>(this T[][] array, string tokenFirst = ", ", string tokenSecond = "\n") where T : IComparable
        {
            string str = string.Empty;

            for (int i = 0; i < array.Length; i++)
            {
                str += array[i].ToString(tokenFirst);
                if ((i + 1) < array.Length)
                {
                    str += tokenSecond;
                }
            }

            return str;
        }
    }
}
