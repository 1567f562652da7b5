/*
 * Packs slot-game events into one long. Three 16-bit slots (bits 0-15, 16-31 and 32-47) each hold
 * one event, and slot 3 (bits 48-63) holds a symbol score. Each event keeps its type in the high
 * byte and its value in the low byte; MakeEvent builds it and GetEventType and GetEventValue split
 * it. AddEvent fills the first empty slot, and GetEvent, HasEvent and EventCount scan the slots in
 * order.
 */
namespace CasinoGameProbParser
{
    public class SlotGameEvent
    {
        public const long None = 0;
        public const long FreeSymbol = 1;
        public const long BonusSymbol = 2;
        public const long LineMultiplier = 3;
        public const long AttachWild = 4;
        public const long StickyWild = 5;
        public const long AddSpin = 6;
        public const long AddScore = 7;
        public const long SpecialSymbol = 8;
        public const long LineMultiplierSE = 9;             /// 효과 차이 이벤트
        public const long ExpandWild = 10;
        public const long AttachSymbol = 11;
        public const long LineXMultiplier = 12;
        public const long MinorBonus = 13;
        public const long LineXMultiplierSE = 14;
        public const long MysterySymbol = 15;

        /// <summary>
        /// Upper bound for both an event type and an event value, since each takes one byte of the
        /// 16-bit event.
        /// </summary>
        public const long MaximumValue = 0xFF;
        public const long EventMask = 0xFFFF;
        /// <summary>
        /// Width in bits of one slot; slot i starts at bit EventSize * i.
        /// </summary>
        public const int EventSize = 16;
        public const int MaxEventCount = 3;
        /// <summary>
        /// Slot above the three event slots; AddEvent and the scanning methods never reach it
        /// because they loop below MaxEventCount.
        /// </summary>
        public const int SymbolScoreIndex = 3;

        /// <summary>
        /// An event value at or above this marks a newly placed sticky wild, and the amount above
        /// it is the count (see GetStickyWildCount).
        /// </summary>
        public const int NewStickyWild = 100;

        public class ATTACH_WILD
        {
            public const int EACH_WILD = 0;
            public const int BLOCK_WILD = 1;
        }

        public class SPECIAL_SYMBOL
        {
            public const int JACKPOT_SYMBOL = 0;
            public const int GOLDEN_ROSE = 1;
        }

        /// <summary>
        /// 새로 설치된 Sticky Wild 인지 알려줌
        /// </summary>
        public class STICKY_WILD
        {
            public const int NEW_STICKY_WILD = NewStickyWild;
        }

        #region Static Functions

        /// <summary>
        /// Only nine types have names here; any other value, including ExpandWild and the later
        /// types, returns "unkown".
        /// </summary>
        public static string GetString(long eventType)
        {
            switch (eventType)
            {
                case None:              return "none";
                case FreeSymbol:        return "free";
                case BonusSymbol:       return "bonus";
                case LineMultiplier:    return "multiplier";
                case AddSpin:           return "spin";
                case AddScore:          return "score";
                case AttachWild:        return "attach_wild";
                case StickyWild:        return "sticky_wild";
                case SpecialSymbol:     return "special_symbol";
            }

            return "unkown";
        }

        /// <summary>
        /// Counts filled slots from slot 0 and stops at the first empty one, so slots {event, 0,
        /// event} count as 1. Slot values read here are never negative, so &lt;= 0 means empty.
        /// </summary>
        public static int EventCount(long eventSet)
        {
            int eventCount = 0;

            for (int i = 0; i < MaxEventCount; i++)
            {
                long eventEach = GetIndexedEvent(eventSet, i);

                if (eventEach <= 0)
                {
                    break;
                }

                eventCount++;
            }

            return eventCount;
        }

        /// <summary>
        /// ORs the value into the slot without clearing it, so the slot must already be 0 or the
        /// bits merge. A value wider than 16 bits spills into the next slot.
        /// </summary>
        public static long SetIndexedEvent(long eventSet, int index, long addEvent)
        {
            int localEventSize = EventSize * index;
            return eventSet | (addEvent << localEventSize);
        }

        /// <summary>
        /// Casting to ulong before shifting keeps slot 3 from sign-extending: with bit 63 set, a
        /// signed shift by 48 would give a negative number, while this yields 0-65535.
        /// </summary>
        public static long GetIndexedEvent(long eventSet, int index)
        {
            int localEventSize = EventSize * index;
            return (long)((ulong)(eventSet & (EventMask << localEventSize)) >> localEventSize);
        }

        /// <summary>
        /// Takes the high byte of one event: 0x060A gives 6.
        /// </summary>
        public static long GetEventType(long eventEach)
        {
            return ((eventEach & 0xFF00) >> 8);
        }

        public static long GetEventValue(long eventEach)
        {
            return (eventEach & MaximumValue);
        }

        /// <summary>
        /// Either part above 255 yields None (0), which AddEvent treats as failure.
        /// MakeEvent(AddSpin, 10) gives 0x060A.
        /// </summary>
        public static long MakeEvent(long eventType, long eventValue)
        {
            if (eventType > MaximumValue)
            {
                return None;
            }

            if (eventValue > MaximumValue)
            {
                return None;
            }

            return (eventType << 8) | eventValue;
        }

        /// <summary>
        /// 이벤트 추가, 단, 이벤트 타입에 따라 모양이 다르게 저장됨
        /// 심볼 번호, 심볼 배율 -> 0x00000203
        /// 심볼 번호 타입, 이벤트 배율 -> 0x0000xx03
        /// 심볼 번호 타입, 프리 카운트 -> 0x0000xx02
        /// 심볼 점수, none, none,   현재 라운드 심볼 토탈 페이 -> 0xFFFFxxxx (특별히 4번째 인덱스 고정)
        /// none, 보너스 게임 점수, none,   현재 라운드의 보너스 게임 점수 -> 0xFFxxFFxx (특별히 4번째 인덱스 고정)
        /// </summary>
        /// <param name="eventSet"></param>
        /// <param name="eventType"></param>
        /// <param name="eventValue"></param>
        /// <returns></returns>
        public static long AddEvent(long eventSet, long eventType, long eventValue)
        {
            // An event that encodes to 0, such as type None with value 0 or any part above 255,
            // returns 0 instead of the original set; so does a set whose three slots are full.
            // Adding (AddSpin, 10) to 0 gives 0x060A, and then adding (FreeSymbol, 3) gives
            // 0x0103060A.
            if (MakeEvent(eventType, eventValue) == 0)
            {
                return 0;
            }

            for (int i = 0; i < MaxEventCount; i++)
            {
                long eventEach = GetIndexedEvent(eventSet, i);

                if (eventEach == 0)
                {
                    return SetIndexedEvent(eventSet, i, MakeEvent(eventType, eventValue));
                }
            }

            return 0;
        }

        /// <summary>
        /// 특정 타입의 심볼 값을 반환함 (심볼 2개이상인 경우 검색하도록 변경됨)
        /// </summary>
        /// <param name="eventSet"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public static long GetEvent(long eventSet, long eventType)
        {
            // Returns the whole 16-bit event (type and value) from the first slot whose type
            // matches, or 0 when none does. Empty slots are skipped without ending the scan,
            // unlike in EventCount.
            for (int i = 0; i < MaxEventCount; i++)
            {
                long eventEach = GetIndexedEvent(eventSet, i);

                if (eventEach > 0 && GetEventType(eventEach) == eventType)
                {
                    return eventEach;
                }
            }

            return 0;
        }

        /// <summary>
        /// Shifts score to bits 48-63 and ORs it in, so the slot must be empty; any bits of score
        /// above the low 16 are shifted out of the long.
        /// </summary>
        public static long AddSymbolScore(long eventSet, long score)
        {
            return SetIndexedEvent(eventSet, SymbolScoreIndex, score);
        }

        public static long GetSymbolScore(long eventSet)
        {
            return GetIndexedEvent(eventSet, SymbolScoreIndex);
        }

        public static bool HasEvent(long eventSet, long eventType)
        {
            for (int i = 0; i < MaxEventCount; i++)
            {
                long eventEach = GetIndexedEvent(eventSet, i);

                if (eventEach > 0 && GetEventType(eventEach) == eventType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A value of 103 counts as new; 3 does not.
        /// </summary>
        public static bool IsNewStickyWild(long eventEach)
        {
            if (GetEventValue(eventEach) >= STICKY_WILD.NEW_STICKY_WILD)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the new-flag offset, so values 103 and 3 both give 3.
        /// </summary>
        public static int GetStickyWildCount(long eventEach)
        {
            long eventValue = GetEventValue(eventEach);

            if (eventValue >= STICKY_WILD.NEW_STICKY_WILD)
            {
                eventValue -= STICKY_WILD.NEW_STICKY_WILD;
            }

            return (int)eventValue;
        }

        #endregion
    }
}
