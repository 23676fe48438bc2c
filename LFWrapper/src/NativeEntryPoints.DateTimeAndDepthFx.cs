/*
 * Low-level interop helpers that treat pointers to native layouts as raw 64-bit, 32-bit or 16-bit
 * slots and read or write them directly. Date-time special values are stored as sentinel longs at
 * the ends of the long range, and date representations as sentinel ints at the ends of the uint
 * range, so the setters, classifiers and checkers below must agree on the same constants. The
 * Gregorian day, month and year initializers seed a lower bound before handing the requested value
 * to a helper. Iterators over 16-byte elements and 56-byte DepthFx records are single pointers
 * that advance by the element size, and the allocators cap counts so the byte size cannot
 * overflow. Groups of initializers fill static float fields with square-root constants, and the
 * last methods of each group read values stored by earlier ones.
 */
using System.Runtime.InteropServices;
using boost;
using boost.CV;
using boost.date_time;
using boost.filesystem;
using boost.gregorian;
using boost.posix_time;
using boost.uuids;
using LFWrapper;
using BelsaTia;
using NativeLayouts;

internal partial class NativeEntryPoints
{
    /// <summary>
    /// Writes long.MinValue into the first 8 bytes, the same sentinel SetSpecialValue uses for
    /// neg_infin, and returns the same pointer so calls can be chained.
    /// </summary>
    internal static unsafe DateTimeTicks* SetNegativeInfinity(DateTimeTicks* ticks)
    {
        *(long*)ticks = long.MinValue;
        return ticks;
    }

    /// <summary>
    /// Stores v unchanged with no range check, so writing one of the sentinel values here makes the
    /// slot read back as special.
    /// </summary>
    internal static unsafe DateTimeTicks* SetRawTicks(DateTimeTicks* ticks, long v)
    {
        *(long*)ticks = v;
        return ticks;
    }

    /// <summary>
    /// long.MaxValue is also the pos_infin sentinel in SetSpecialValue and ClassifySpecialValue, so
    /// the largest raw tick count and positive infinity are the same value.
    /// </summary>
    internal static long GetMaxTicks()
    {
        return long.MaxValue;
    }

    /// <summary>
    /// Writes long.MaxValue - 1, the not_a_date_time sentinel that IsNotADateTimeRaw,
    /// IsNotADateTimePtr and IsNotADateTimeOperand test for.
    /// </summary>
    internal static unsafe DateTimeTicks* SetNotADateTime(DateTimeTicks* ticks)
    {
        *(long*)ticks = 9223372036854775806L;
        return ticks;
    }

    /// <summary>
    /// Maps special values onto sentinels at the ends of the long range: neg_infin = long.MinValue,
    /// min_date_time = long.MinValue + 1, max_date_time = long.MaxValue - 2, not_a_date_time =
    /// long.MaxValue - 1, pos_infin = long.MaxValue.
    /// </summary>
    internal static unsafe DateTimeTicks* SetSpecialValue(DateTimeTicks* ticks, special_values sv)
    {
        switch (sv)
        {
            case special_values.not_a_date_time:
                *(long*)ticks = 9223372036854775806L;
                return ticks;
            case special_values.neg_infin:
                *(long*)ticks = long.MinValue;
                return ticks;
            case special_values.pos_infin:
                *(long*)ticks = long.MaxValue;
                return ticks;
            case special_values.min_date_time:
                *(long*)ticks = -9223372036854775807L;
                return ticks;
            case special_values.max_date_time:
                *(long*)ticks = 9223372036854775805L;
                return ticks;
        }
        *(long*)ticks = 9223372036854775806L;
        return ticks;
    }

    /// <summary>
    /// Treats the interval's first 8 bytes as a tick slot and fills it through SetSpecialValue, so
    /// intervals and date-times share one sentinel encoding.
    /// </summary>
    internal static unsafe IntervalTicks* InitIntervalFromSpecial(IntervalTicks* interval, special_values sv)
    {
        SetSpecialValue((DateTimeTicks*)interval, sv);
        return interval;
    }

    /// <summary>
    /// Same encoding for durations; for example pos_infin puts long.MaxValue into the duration's
    /// first 8 bytes.
    /// </summary>
    internal static unsafe time_duration* InitDurationFromSpecial(time_duration* duration, special_values sv)
    {
        SetSpecialValue((DateTimeTicks*)duration, sv);
        return duration;
    }

    /// <summary>
    /// Reinterprets the signed 32-bit slot as unsigned, so the -1 written for pos_infin reads back
    /// as uint.MaxValue and -2 as uint.MaxValue - 1.
    /// </summary>
    internal static unsafe uint ReadDateRepValue(DateRep* rep)
    {
        return (uint)(*(int*)rep);
    }

    /// <summary>
    /// Zero is the neg_infin representation in SetDateRepSpecial.
    /// </summary>
    internal static unsafe DateRep* SetDateRepZero(DateRep* rep)
    {
        *(int*)rep = 0;
        return rep;
    }

    /// <summary>
    /// -1 is pos_infin in SetDateRepSpecial; read through ReadDateRepValue it equals
    /// GetDateRepMaxValue.
    /// </summary>
    internal static unsafe DateRep* SetDateRepMinusOne(DateRep* rep)
    {
        *(int*)rep = -1;
        return rep;
    }

    /// <summary>
    /// -3, read unsigned as uint.MaxValue - 2, is the max_date_time representation in
    /// SetDateRepSpecial.
    /// </summary>
    internal static unsafe DateRep* SetDateRepMinusThree(DateRep* rep)
    {
        *(int*)rep = -3;
        return rep;
    }

    /// <summary>
    /// Same zero that SetDateRepZero writes, the neg_infin representation.
    /// </summary>
    internal static uint GetDateRepZero()
    {
        return 0u;
    }

    /// <summary>
    /// 1 is the min_date_time representation in SetDateRepSpecial.
    /// </summary>
    internal static unsafe DateRep* SetDateRepOne(DateRep* rep)
    {
        *(int*)rep = 1;
        return rep;
    }

    /// <summary>
    /// The uint is stored bit for bit through the int cast, so values above int.MaxValue land as
    /// negatives; uint.MaxValue, for instance, becomes -1, the pos_infin representation.
    /// </summary>
    internal static unsafe DateRep* SetDateRepFromUInt(DateRep* rep, uint v)
    {
        *(int*)rep = (int)v;
        return rep;
    }

    internal static uint GetDateRepMaxValue()
    {
        return uint.MaxValue;
    }

    /// <summary>
    /// -2 is not_a_date_time in SetDateRepSpecial and its fallback.
    /// </summary>
    internal static unsafe DateRep* SetDateRepMinusTwo(DateRep* rep)
    {
        *(int*)rep = -2;
        return rep;
    }

    /// <summary>
    /// 32-bit counterpart of SetSpecialValue: neg_infin = 0, min_date_time = 1, not_a_date_time =
    /// -2, max_date_time = -3, pos_infin = -1; read unsigned, the infinities sit at both ends of
    /// the uint range.
    /// </summary>
    internal static unsafe DateRep* SetDateRepSpecial(DateRep* rep, special_values sv)
    {
        switch (sv)
        {
            case special_values.not_a_date_time:
                *(int*)rep = -2;
                return rep;
            case special_values.neg_infin:
                *(int*)rep = 0;
                return rep;
            case special_values.pos_infin:
                *(int*)rep = -1;
                return rep;
            case special_values.min_date_time:
                *(int*)rep = 1;
                return rep;
            case special_values.max_date_time:
                *(int*)rep = -3;
                return rep;
        }
        *(int*)rep = -2;
        return rep;
    }

    /// <summary>
    /// Month, year and day values are each a single 16-bit slot, read with no range check.
    /// </summary>
    internal static unsafe ushort ReadMonthValue(greg_month* month)
    {
        return *(ushort*)month;
    }

    internal static unsafe ushort ReadYearValue(greg_year* year)
    {
        return *(ushort*)year;
    }

    internal static unsafe ushort ReadDayValue(greg_day* day)
    {
        return *(ushort*)day;
    }

    /// <summary>
    /// All four day getters give the range 1..31; the day initializers seed the slot with this
    /// lower value.
    /// </summary>
    internal static ushort GetDayMinBound()
    {
        return 1;
    }

    internal static ushort GetDayMinLimit()
    {
        return 1;
    }

    internal static ushort GetDayMaxBound()
    {
        return 31;
    }

    internal static ushort GetDayMaxLimit()
    {
        return 31;
    }

    /// <summary>
    /// Seeds the 16-bit slot with 1, the day lower bound, then passes the constraint and the
    /// requested value to ablx.
    /// </summary>
    internal static unsafe DayConstraint* InitDayConstraint(DayConstraint* constraint, ushort value)
    {
        *(short*)constraint = 1;
        ablx(constraint, value);
        return constraint;
    }

    /// <summary>
    /// Same steps as InitDayConstraint; the greg_day is cast to DayConstraint, so both use the same
    /// 16-bit slot.
    /// </summary>
    internal static unsafe greg_day* InitGregorianDay(greg_day* day, ushort day_of_month)
    {
        *(short*)day = 1;
        ablx((DayConstraint*)day, day_of_month);
        return day;
    }

    /// <summary>
    /// Months span 1..12 for both bound and limit getters.
    /// </summary>
    internal static ushort GetMonthMinBound()
    {
        return 1;
    }

    internal static ushort GetMonthMinLimit()
    {
        return 1;
    }

    internal static ushort GetMonthMaxBound()
    {
        return 12;
    }

    internal static ushort GetMonthMaxLimit()
    {
        return 12;
    }

    /// <summary>
    /// Seeds with 1, the month lower bound, before calling abmi with the requested value.
    /// </summary>
    internal static unsafe MonthConstraint* InitMonthConstraint(MonthConstraint* constraint, ushort value)
    {
        *(short*)constraint = 1;
        abmi(constraint, value);
        return constraint;
    }

    /// <summary>
    /// Same seed-then-abmi sequence as InitMonthConstraint, applied through a cast to
    /// MonthConstraint.
    /// </summary>
    internal static unsafe greg_month* InitGregorianMonth(greg_month* month, ushort theMonth)
    {
        *(short*)month = 1;
        abmi((MonthConstraint*)month, theMonth);
        return month;
    }

    /// <summary>
    /// Years span 1400..10000; the year initializers seed 1400 before handing the value over.
    /// </summary>
    internal static ushort GetYearMinBound()
    {
        return 1400;
    }

    internal static ushort GetYearMinLimit()
    {
        return 1400;
    }

    internal static ushort GetYearMaxBound()
    {
        return 10000;
    }

    internal static ushort GetYearMaxLimit()
    {
        return 10000;
    }

    /// <summary>
    /// Seeds with 1400, the year lower bound, then calls abmt with the requested value.
    /// </summary>
    internal static unsafe YearConstraint* InitYearConstraint(YearConstraint* constraint, ushort value)
    {
        *(short*)constraint = 1400;
        abmt(constraint, value);
        return constraint;
    }

    /// <summary>
    /// Same steps as InitYearConstraint, through a cast to YearConstraint.
    /// </summary>
    internal static unsafe greg_year* InitGregorianYear(greg_year* gregorianYear, ushort year)
    {
        *(short*)gregorianYear = 1400;
        abmt((YearConstraint*)gregorianYear, year);
        return gregorianYear;
    }

    /// <summary>
    /// Stores the current result of agii in ohh; later reads see that snapshot until this runs
    /// again.
    /// </summary>
    internal static unsafe void CaptureOhhHandle()
    {
        ohh = agii();
    }

    internal static unsafe void CaptureOhwHandle()
    {
        ohw = agii();
    }

    /// <summary>
    /// Uses agij rather than agii, unlike the two captures above.
    /// </summary>
    internal static unsafe void CaptureOhnHandle()
    {
        ohn = agij();
    }

    internal static long GetOjfValue()
    {
        return ojf;
    }

    /// <summary>
    /// Gets a length from abno and passes length + 1 to abnr, so a reported length of 5 hands over
    /// 6.
    /// </summary>
    internal static unsafe string ReadUtf8String(Utf8Buffer* nativeUtf8)
    {
        int length = abno(nativeUtf8);
        return abnr(nativeUtf8, length + 1);
    }

    /// <summary>
    /// Stores the source address as a 64-bit value into *_Dest, which relies on 8-byte pointers;
    /// returns _Dest for chaining.
    /// </summary>
    internal static unsafe sbyte** AssignSbytePointer(sbyte** _Dest, sbyte* _Src)
    {
        *(long*)_Dest = (long)_Src;
        return _Dest;
    }

    /// <summary>
    /// The second argument is not read; only the tag pointer is returned.
    /// </summary>
    internal static unsafe random_access_iterator_tag* PassThroughIteratorTag(random_access_iterator_tag* tag, sbyte** ignored)
    {
        return tag;
    }

    internal static unsafe byte* PassThroughBytePointer(byte* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Same 64-bit pointer store as AssignSbytePointer, for byte pointers.
    /// </summary>
    internal static unsafe byte** AssignBytePointer(byte** _Dest, byte* _Src)
    {
        *(long*)_Dest = (long)_Src;
        return _Dest;
    }

    /// <summary>
    /// The range is not inspected; the result is always the default tag.
    /// </summary>
    internal static unsafe _Scalar_ptr_iterator_tag CreateScalarPtrIteratorTag(byte* first, byte* last)
    {
        return default(_Scalar_ptr_iterator_tag);
    }

    /// <summary>
    /// An sbyte can only hold -128..127, so this returns true for any value read; the first
    /// parameter is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSByteValueInRange(sbyte* ignored, sbyte* _Val)
    {
        sbyte value = *_Val;
        return -128 <= value && value <= 127;
    }

    /// <summary>
    /// Same check, so always true; the three tags are not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSByteValueInRangeTagged(sbyte* _Val, ValueTag firstTag, ValueTag secondTag, ValueTag thirdTag)
    {
        sbyte value = *_Val;
        return -128 <= value && value <= 127;
    }

    /// <summary>
    /// Forwards all three arguments to algo unchanged and returns its pointer.
    /// </summary>
    internal static unsafe void* memchr(void* _Pv, int _C, ulong _N)
    {
        return algo(_Pv, _C, _N);
    }

    internal static unsafe sbyte* PassThroughSbytePointer(sbyte* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// The Uuid's bytes start at its own address, so the struct pointer doubles as the byte
    /// pointer; GetUuidDataPointer returns the same address.
    /// </summary>
    internal static unsafe byte* GetUuidBytes(Uuid* id)
    {
        return (byte*)id;
    }

    /// <summary>
    /// Casts the sentry to its base layout and passes it to abph.
    /// </summary>
    internal static unsafe void ReleaseStreamSentry(fw.sentry* sentry)
    {
        abph((fw._Sentry_base*)sentry);
    }

    /// <summary>
    /// Treats the value's first 8 bytes as a tick slot and returns what abjs reports for it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSpecialDateTimeValue(DateTimeBase* value)
    {
        return abjs((DateTimeTicks*)value);
    }

    /// <summary>
    /// Recognizes three sentinels only: long.MaxValue - 1, long.MinValue and long.MaxValue. The
    /// min_date_time and max_date_time sentinels (long.MinValue + 1, long.MaxValue - 2) therefore
    /// come back as not_special, like ordinary tick counts.
    /// </summary>
    internal static special_values ClassifySpecialValue(long v)
    {
        if (v == 9223372036854775806L)
        {
            return special_values.not_a_date_time;
        }
        if (v == long.MinValue)
        {
            return special_values.neg_infin;
        }
        return v != long.MaxValue
             ? special_values.not_special
             : special_values.pos_infin;
    }

    /// <summary>
    /// abpw receives result first, then lhs and rhs, both cast to the shared base layout; result is
    /// returned for chaining.
    /// </summary>
    internal static unsafe time_duration* ComputePosixTimeDifference(DateTimeOperand* lhs, time_duration* result, ptime* rhs)
    {
        abpw(result, (DateTimeBase*)lhs, (DateTimeBase*)rhs);
        return result;
    }

    /// <summary>
    /// The three IsNotADateTime checks compare a raw value, or the first 8 bytes behind a pointer,
    /// against the long.MaxValue - 1 sentinel SetNotADateTime writes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotADateTimeRaw(long v)
    {
        return v == 9223372036854775806L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotADateTimePtr(DateTimeBase* value)
    {
        return *(long*)value == 9223372036854775806L;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotADateTimeOperand(DateTimeOperand* value)
    {
        return *(long*)value == 9223372036854775806L;
    }

    /// <summary>
    /// Returns the same address as the path, reinterpreted as a string layout.
    /// </summary>
    internal static unsafe StdString* ConvertPathToStdString(FilePath* path)
    {
        return (StdString*)path;
    }

    /// <summary>
    /// Passes the new size and '\0' as the third argument to abqf.
    /// </summary>
    internal static unsafe void ResizeStdString(StdString* text, ulong _Newsize)
    {
        abqf(text, _Newsize, '\0');
    }

    /// <summary>
    /// Same seed-then-abmi sequence as InitGregorianMonth, with the enum converted to ushort; an
    /// enum value outside 1..12 is passed on as is.
    /// </summary>
    internal static unsafe greg_month* InitGregorianMonthFromEnum(greg_month* month, months_of_year theMonth)
    {
        *(short*)month = 1;
        abmi((MonthConstraint*)month, (ushort)theMonth);
        return month;
    }

    /// <summary>
    /// In an unchecked context -int.MinValue wraps back to int.MinValue, so that input stays
    /// negative.
    /// </summary>
    internal static int AbsInt(int x)
    {
        return x < 0 ? -x : x;
    }

    /// <summary>
    /// Same wrap applies to long.MinValue.
    /// </summary>
    internal static long AbsLong(long x)
    {
        return x < 0L ? -x : x;
    }

    /// <summary>
    /// All parts are added up in millionths of a second. If any part is negative, the magnitudes
    /// are summed and the total negated, so signs never mix: hours = -1, minutes = 30 gives -((1 *
    /// 60 + 30) * 60) * 1,000,000 = -5,400,000,000, not -1,800,000,000.
    /// </summary>
    internal static long ComputeTotalMicroseconds(int hours, int minutes, int seconds, long fractionalSeconds)
    {
        if (hours < 0 || minutes < 0 || seconds < 0 || fractionalSeconds < 0L)
        {
            long magnitude = ((AbsInt(hours) * 60L + AbsInt(minutes)) * 60L + AbsInt(seconds)) * 1000000L;
            return -AbsLong(fractionalSeconds) - magnitude;
        }
        // Example: 1 h 2 min 3 s plus 4 gives ((60 + 2) * 60 + 3) * 1,000,000 + 4 = 3,723,000,004;
        // the 60L factors make the arithmetic long, so large hour counts do not wrap in int.
        return ((hours * 60L + minutes) * 60L + seconds) * 1000000L + fractionalSeconds;
    }

    /// <summary>
    /// Writes the total into the first 8-byte slot, the same slot the special-value setters use.
    /// </summary>
    internal static unsafe IntervalTicks* InitIntervalFromHms(IntervalTicks* interval, int hours_in, int minutes_in, int seconds_in, long frac_sec_in)
    {
        *(long*)interval = ComputeTotalMicroseconds(hours_in, minutes_in, seconds_in, frac_sec_in);
        return interval;
    }

    /// <summary>
    /// Same computation and slot as InitIntervalFromHms, for a duration.
    /// </summary>
    internal static unsafe time_duration* InitDurationFromHms(time_duration* duration, int hour, int min, int sec, long fs)
    {
        *(long*)duration = ComputeTotalMicroseconds(hour, min, sec, fs);
        return duration;
    }

    internal static unsafe StdString* PassThroughStdString(StdString* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Both size getters return the fixed 16 bytes; the Uuid argument of GetUuidSizeOf is not read.
    /// </summary>
    internal static ulong GetUuidSize()
    {
        return 16ul;
    }

    internal static unsafe ulong GetUuidSizeOf(Uuid* id)
    {
        return 16ul;
    }

    internal static unsafe byte* GetUuidDataPointer(Uuid* id)
    {
        return (byte*)id;
    }

    /// <summary>
    /// An index equal to aglz() becomes uint.MaxValue, which the int cast turns into -1; other
    /// indices pass through, and any above int.MaxValue also turn negative. The marshaler is not
    /// read.
    /// </summary>
    internal static unsafe int NormalizeEventIndex(NativeEventArgsMarshaler* marshaler, uint index)
    {
        uint normalized = index != aglz() ? index : uint.MaxValue;
        return (int)normalized;
    }

    /// <summary>
    /// An iterator here is one 64-bit pointer, so copying means copying those 8 bytes from the
    /// source.
    /// </summary>
    internal static unsafe MutIterator* CopyIteratorStorage(IteratorSource* source, MutIterator* iterator)
    {
        *(long*)iterator = *(long*)source;
        return iterator;
    }

    /// <summary>
    /// Dereferences the iterator's stored pointer as the current node.
    /// </summary>
    internal static unsafe ContainerNode* ReadIteratorTarget(MutIterator* iterator)
    {
        return *(ContainerNode**)iterator;
    }

    /// <summary>
    /// Steps 16 bytes, one element of the buffers that AllocateBuffer sizes as _Count * 16.
    /// </summary>
    internal static unsafe MutIterator* AdvanceIteratorByNode(MutIterator* iterator)
    {
        *(long*)iterator = *(long*)iterator + 16L;
        return iterator;
    }

    /// <summary>
    /// Iterators compare by raw pointer value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIteratorNotEqual(LayoutBlock129Size8* iterator, LayoutBlock129Size8* _Right)
    {
        return *(long*)iterator != *(long*)_Right;
    }

    /// <summary>
    /// The container argument is ignored; only the node address is stored.
    /// </summary>
    internal static unsafe MutIterator* InitIteratorFromNode(MutIterator* iterator, ContainerNode* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    internal static unsafe ContainerNode* ReadIteratorTargetConst(LayoutBlock129Size8* iterator)
    {
        return *(ContainerNode**)iterator;
    }

    /// <summary>
    /// Same 16-byte step as AdvanceIteratorByNode, for the const iterator layout.
    /// </summary>
    internal static unsafe LayoutBlock129Size8* AdvanceConstIterator(LayoutBlock129Size8* iterator)
    {
        *(long*)iterator = *(long*)iterator + 16L;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsConstIteratorEqual(LayoutBlock129Size8* iterator, LayoutBlock129Size8* _Right)
    {
        return *(long*)iterator == *(long*)_Right;
    }

    internal static unsafe LayoutBlock129Size8* InitConstIteratorFromNode(LayoutBlock129Size8* iterator, ContainerNode* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Leaves both iterators untouched, so the target keeps its old pointer.
    /// </summary>
    internal static unsafe void NoOpConstIteratorAssign(LayoutBlock129Size8* iterator, LayoutBlock129Size8* other)
    {
    }

    /// <summary>
    /// sqrt(3) / 2 ≈ 0.8660.
    /// </summary>
    internal static void InitSqrt3HalfConstant()
    {
        opv = sqrtf(3f) * 0.5f;
    }

    /// <summary>
    /// The float root is widened to double for the division, then narrowed back: 2 / sqrt(3) ≈
    /// 1.1547.
    /// </summary>
    internal static void InitTwoOverSqrt3Constant()
    {
        opt = (float)(2d / sqrtf(3f));
    }

    /// <summary>
    /// sqrt(3) / 4 ≈ 0.4330.
    /// </summary>
    internal static void InitSqrt3QuarterConstant()
    {
        opr = sqrtf(3f) * 0.25f;
    }

    /// <summary>
    /// 1 / sqrt(3) ≈ 0.5774.
    /// </summary>
    internal static void InitOneOverSqrt3Constant()
    {
        opp = (float)(1d / sqrtf(3f));
    }

    /// <summary>
    /// sqrt(2) ≈ 1.4142.
    /// </summary>
    internal static void InitSqrt2Constant()
    {
        opn = sqrtf(2f);
    }

    /// <summary>
    /// sqrt(3) ≈ 1.7321.
    /// </summary>
    internal static void InitSqrt3Constant()
    {
        opl = sqrtf(3f);
    }

    /// <summary>
    /// 1 / sqrt(2) ≈ 0.7071.
    /// </summary>
    internal static void InitOneOverSqrt2Constant()
    {
        opj = (float)(1d / sqrtf(2f));
    }

    /// <summary>
    /// Reads opi as it is at call time; if opi is 0 the double division gives infinity, which stays
    /// infinite as a float. InitProductOpfOpg reads opg, so this must run first.
    /// </summary>
    internal static void InitReciprocalOpi()
    {
        opg = (float)(1d / opi);
    }

    /// <summary>
    /// Reads opi and opf as they are when called.
    /// </summary>
    internal static void InitRatioOpiOpf()
    {
        opd = (float)((double)opi / (double)opf);
    }

    /// <summary>
    /// Uses whatever InitReciprocalOpi last stored in opg; with opg = 1 / opi this gives about opf
    /// / opi, the reciprocal of opd.
    /// </summary>
    internal static void InitProductOpfOpg()
    {
        opb = (float)((double)opf * (double)opg);
    }

    /// <summary>
    /// Any non-zero bit pattern in the first 8 bytes counts as non-zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNonZeroValue(ValueHolder* value)
    {
        return *(long*)value != 0L;
    }

    /// <summary>
    /// Resolves the result of abtb through FetchModelNotifier and casts it; an object of another
    /// type throws InvalidCastException, while null passes through the cast.
    /// </summary>
    internal static unsafe NGPicture GetNGPictureFromHandle(NativeRecord944* handle)
    {
        return (NGPicture)FetchModelNotifier(abtb(handle));
    }

    internal static unsafe void ReleaseScopedHandle(ScopedHandle* handle)
    {
        abte(handle);
    }

    /// <summary>
    /// Same resolve-and-cast pattern, with abtj.
    /// </summary>
    internal static unsafe NGLibrary GetNGLibraryFromHandle(NGLibraryHandle* handle)
    {
        return (NGLibrary)FetchModelNotifier(abtj(handle));
    }

    /// <summary>
    /// Does nothing; neither element is read or written.
    /// </summary>
    internal static unsafe void NoOpTypedAssign(ScopedHandle* handle, ElementPtr* first, ElementPtr* second)
    {
    }

    internal static unsafe BufferAllocator* PassThroughBufferAllocator(BufferAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe BufferAllocatorRef* PassThroughAllocatorRef(LayoutBlock99Size24* owner, BufferAllocatorRef* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// 2^60 - 1 = ulong.MaxValue / 16 rounded down, the largest count whose 16-byte total still
    /// fits in a ulong; the handle is not read.
    /// </summary>
    internal static unsafe ulong GetMaxAllocCount(ScopedHandle* handle)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe BufferAllocatorRef* PassThroughAllocatorRefAlt(BufferAllocatorRef* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// The count is not used; the whole block goes to delete.
    /// </summary>
    internal static unsafe void DeallocateBuffer(BufferAllocatorRef* allocator, ElementPtr* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateBufferQ(BufferAllocator* allocator, ElementPtr* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe ElementPtr* AllocateBuffer(BufferAllocatorRef* allocator, ulong _Count)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 1152921504606846975ul ? @new(_Count * 16ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (ElementPtr*)buffer;
    }

    internal static unsafe ulong GetMaxAllocSize(BufferAllocatorRef* allocator)
    {
        return 1152921504606846975ul;
    }

    /// <summary>
    /// Same steps as AllocateBuffer, for the other allocator type.
    /// </summary>
    internal static unsafe ElementPtr* AllocateBufferQ(BufferAllocator* allocator, ulong _Count)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 1152921504606846975ul ? @new(_Count * 16ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (ElementPtr*)buffer;
    }

    internal static unsafe ulong GetMaxAllocSizeQ(BufferAllocator* _Al)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe ulong GetMaxAllocSizeQAlt(BufferAllocator* allocator)
    {
        return 1152921504606846975ul;
    }

    internal static unsafe ElementPtr* PassThroughElementPtr(ElementPtr* _Val)
    {
        return _Val;
    }

    internal static unsafe ElementPtr* PassThroughElementArg(ElementPtr* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same steps as AllocateBuffer; typeHint only selects the overload and is not read.
    /// </summary>
    internal static unsafe ElementPtr* AllocateTypedBuffer(ulong _Count, ElementPtr* typeHint)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 1152921504606846975ul ? @new(_Count * 16ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (ElementPtr*)buffer;
    }

    /// <summary>
    /// Dereferences the element's first 8 bytes as a PictureModel pointer; ReadLibrary does the
    /// same for library handles.
    /// </summary>
    internal static unsafe PictureModel* ReadPictureModel(ElementPtr* element)
    {
        return *(PictureModel**)element;
    }

    internal static unsafe Library* ReadLibrary(LibraryHandle* handle)
    {
        return *(Library**)handle;
    }

    internal static void NoOpAlpha()
    {
    }

    internal static void NoOpBeta()
    {
    }

    /// <summary>
    /// The range is not inspected; the result is always the default tag.
    /// </summary>
    internal static unsafe _Nonscalar_ptr_iterator_tag CreateNonscalarPtrIteratorTag(ElementPtr* first, ElementPtr* last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Hands the range, destination and allocator to abvb with 0L and a default nonscalar tag;
    /// UninitializedMoveElements makes the identical call, so copy and move behave the same here.
    /// </summary>
    internal static unsafe ElementPtr* UninitializedCopyElements(ElementPtr* _First, ElementPtr* _Last, ElementPtr* _Dest, BufferAllocatorRef* _Al)
    {
        return abvb(_First, _Last, _Dest, _Al, 0L, default(_Nonscalar_ptr_iterator_tag));
    }

    internal static unsafe ElementPtr* PassThroughElementSource(ElementPtr* _Src)
    {
        return _Src;
    }

    internal static unsafe ElementPtr* UninitializedMoveElements(ElementPtr* _First, ElementPtr* _Last, ElementPtr* _Dest, BufferAllocatorRef* _Al)
    {
        return abvb(_First, _Last, _Dest, _Al, 0L, default(_Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Same 64-bit pointer store as AssignSbytePointer.
    /// </summary>
    internal static unsafe ElementPtr** AssignElementPtr(ElementPtr** _Dest, ElementPtr* _Src)
    {
        *(long*)_Dest = (long)_Src;
        return _Dest;
    }

    /// <summary>
    /// Ignores its argument and always returns null.
    /// </summary>
    internal static unsafe ElementPtr* GetNullElementPtr(ElementPtr* ignored)
    {
        return null;
    }

    /// <summary>
    /// Same capture pattern as CaptureOhhHandle, storing agii's result in osy.
    /// </summary>
    internal static unsafe void CaptureOsyHandle()
    {
        osy = agii();
    }

    internal static unsafe void CaptureOuhHandle()
    {
        ouh = agii();
    }

    internal static unsafe void CaptureOtvHandle()
    {
        otv = agij();
    }

    /// <summary>
    /// Second set of the same seven root constants and three derived values, stored in the ot
    /// fields.
    /// </summary>
    internal static void InitOtjSqrt3Half()
    {
        otj = sqrtf(3f) * 0.5f;
    }

    internal static void InitOtlTwoOverSqrt3()
    {
        otl = (float)(2d / sqrtf(3f));
    }

    internal static void InitOtoSqrt3Quarter()
    {
        oto = sqrtf(3f) * 0.25f;
    }

    internal static void InitOtpOneOverSqrt3()
    {
        otp = (float)(1d / sqrtf(3f));
    }

    internal static void InitOtgSqrt2()
    {
        otg = sqrtf(2f);
    }

    internal static void InitOtfSqrt3()
    {
        otf = sqrtf(3f);
    }

    internal static void InitOtnOneOverSqrt2()
    {
        otn = (float)(1d / sqrtf(2f));
    }

    /// <summary>
    /// Reads otq; InitOtdProduct reads oth, so this must run first.
    /// </summary>
    internal static void InitOthReciprocal()
    {
        oth = (float)(1d / otq);
    }

    internal static void InitOtbRatio()
    {
        otb = (float)((double)otq / (double)otk);
    }

    /// <summary>
    /// With oth = 1 / otq, otd works out to about otk / otq, the reciprocal of otb.
    /// </summary>
    internal static void InitOtdProduct()
    {
        otd = (float)((double)otk * (double)oth);
    }

    /// <summary>
    /// Same resolve-and-cast pattern as GetNGPictureFromHandle, with abwc.
    /// </summary>
    internal static unsafe ach GetAchFromHandle(AchHandle* handle)
    {
        return (ach)FetchModelNotifier(abwc(handle));
    }

    internal static unsafe NGAnimationFrame GetAnimationFrameFromHandle(AnimationFrameHandle* handle)
    {
        return (NGAnimationFrame)FetchModelNotifier(abwd(handle));
    }

    /// <summary>
    /// Reads the source's first 8 bytes as an avd pointer.
    /// </summary>
    internal static unsafe avd* ReadAvdPointer(AvdSource* source)
    {
        return *(avd**)source;
    }

    /// <summary>
    /// Reads the source's first 8 bytes as an AnimationFrame pointer.
    /// </summary>
    internal static unsafe AnimationFrame* ReadAnimationFramePointer(AnimationFrameSource* source)
    {
        return *(AnimationFrame**)source;
    }

    internal static void NoOpGamma()
    {
    }

    internal static void NoOpDelta()
    {
    }

    internal static void NoOpEpsilon()
    {
    }

    internal static unsafe void CaptureOvxHandle()
    {
        ovx = agii();
    }

    internal static unsafe void CaptureOxgHandle()
    {
        oxg = agii();
    }

    /// <summary>
    /// Uses agij, like CaptureOhnHandle and CaptureOtvHandle.
    /// </summary>
    internal static unsafe void CaptureOwuValue()
    {
        owu = agij();
    }

    /// <summary>
    /// Third set of the constants, stored in the ow fields.
    /// </summary>
    internal static void InitOwiSqrt3Half()
    {
        owi = sqrtf(3f) * 0.5f;
    }

    internal static void InitOwkTwoOverSqrt3()
    {
        owk = (float)(2d / sqrtf(3f));
    }

    internal static void InitOwnSqrt3Quarter()
    {
        own = sqrtf(3f) * 0.25f;
    }

    internal static void InitOwoOneOverSqrt3()
    {
        owo = (float)(1d / sqrtf(3f));
    }

    internal static void InitOwfSqrt2()
    {
        owf = sqrtf(2f);
    }

    internal static void InitOweSqrt3()
    {
        owe = sqrtf(3f);
    }

    internal static void InitOwmOneOverSqrt2()
    {
        owm = (float)(1d / sqrtf(2f));
    }

    /// <summary>
    /// Reads owp; InitOwcProduct reads owg, so this must run first.
    /// </summary>
    internal static void InitOwgReciprocal()
    {
        owg = (float)(1d / owp);
    }

    internal static void InitOwaRatio()
    {
        owa = (float)((double)owp / (double)owj);
    }

    /// <summary>
    /// With owg = 1 / owp, owc works out to about owj / owp, the reciprocal of owa.
    /// </summary>
    internal static void InitOwcProduct()
    {
        owc = (float)((double)owj * (double)owg);
    }

    internal static void NoOpZeta()
    {
    }

    internal static void NoOpEta()
    {
    }

    /// <summary>
    /// Fourth set of the constants, stored in the oz and oy fields.
    /// </summary>
    internal static void InitOzhSqrt3Half()
    {
        ozh = sqrtf(3f) * 0.5f;
    }

    internal static void InitOzfTwoOverSqrt3()
    {
        ozf = (float)(2d / sqrtf(3f));
    }

    internal static void InitOzdSqrt3Quarter()
    {
        ozd = sqrtf(3f) * 0.25f;
    }

    internal static void InitOzbOneOverSqrt3()
    {
        ozb = (float)(1d / sqrtf(3f));
    }

    /// <summary>
    /// Stores sqrt(2) ≈ 1.4142 in oyz.
    /// </summary>
    internal static void InitOzzSqrt2()
    {
        oyz = sqrtf(2f);
    }

    internal static void InitOyxSqrt3()
    {
        oyx = sqrtf(3f);
    }

    internal static void InitOyvOneOverSqrt2()
    {
        oyv = (float)(1d / sqrtf(2f));
    }

    /// <summary>
    /// Reads oyu; InitOynProduct reads oys, so this must run first.
    /// </summary>
    internal static void InitOysReciprocal()
    {
        oys = (float)(1d / oyu);
    }

    internal static void InitOypRatio()
    {
        oyp = (float)((double)oyu / (double)oyr);
    }

    /// <summary>
    /// With oys = 1 / oyu, oyn works out to about oyr / oyu, the reciprocal of oyp.
    /// </summary>
    internal static void InitOynProduct()
    {
        oyn = (float)((double)oyr * (double)oys);
    }

    /// <summary>
    /// Same resolve-and-cast pattern; the next three getters use abyz, abza and abzb.
    /// </summary>
    internal static unsafe NGLibraryManager GetNGLibraryManagerFromHandle(LibraryManagerHandle* handle)
    {
        return (NGLibraryManager)FetchModelNotifier(abyy(handle));
    }

    internal static unsafe NGOperationStatusCollection GetNGOperationStatusCollectionFromHandle(OperationStatusHandle* handle)
    {
        return (NGOperationStatusCollection)FetchModelNotifier(abyz(handle));
    }

    internal static unsafe NGUsbCameraManager GetNGUsbCameraManagerFromHandle(UsbCameraHandle* handle)
    {
        return (NGUsbCameraManager)FetchModelNotifier(abza(handle));
    }

    internal static unsafe NGNotificationManager GetNGNotificationManagerFromHandle(NotificationHandle* handle)
    {
        return (NGNotificationManager)FetchModelNotifier(abzb(handle));
    }

    /// <summary>
    /// Each of these readers takes the source's first 8 bytes as the target pointer.
    /// </summary>
    internal static unsafe LibraryManager* ReadLibraryManagerPointer(LibraryManagerSource* source)
    {
        return *(LibraryManager**)source;
    }

    internal static unsafe OperationStatusCollection* ReadOperationStatusPointer(OperationStatusSource* source)
    {
        return *(OperationStatusCollection**)source;
    }

    internal static unsafe UsbCameraManager* ReadUsbCameraManagerPointer(UsbCameraSource* source)
    {
        return *(UsbCameraManager**)source;
    }

    internal static unsafe NotificationManager* ReadNotificationManagerPointer(NotificationSource* source)
    {
        return *(NotificationManager**)source;
    }

    internal static void NoOpIota()
    {
    }

    /// <summary>
    /// Fifth set of the constants, stored in the pa and pb fields.
    /// </summary>
    internal static void InitPawSqrt3Half()
    {
        paw = sqrtf(3f) * 0.5f;
    }

    internal static void InitPayTwoOverSqrt3()
    {
        pay = (float)(2d / sqrtf(3f));
    }

    internal static void InitPbaSqrt3Quarter()
    {
        pba = sqrtf(3f) * 0.25f;
    }

    internal static void InitPbbOneOverSqrt3()
    {
        pbb = (float)(1d / sqrtf(3f));
    }

    internal static void InitPauSqrt2()
    {
        pau = sqrtf(2f);
    }

    internal static void InitPatSqrt3()
    {
        pat = sqrtf(3f);
    }

    internal static void InitPazOneOverSqrt2()
    {
        paz = (float)(1d / sqrtf(2f));
    }

    /// <summary>
    /// Reads pbc; InitPasProduct reads pav, so this must run first.
    /// </summary>
    internal static void InitPavReciprocal()
    {
        pav = (float)(1d / pbc);
    }

    internal static void InitParRatio()
    {
        par = (float)((double)pbc / (double)pax);
    }

    /// <summary>
    /// With pav = 1 / pbc, pas works out to about pax / pbc, the reciprocal of par.
    /// </summary>
    internal static void InitPasProduct()
    {
        pas = (float)((double)pax * (double)pav);
    }

    /// <summary>
    /// Casts the target to DepthFxData and hands both to acal, the same call the in-place
    /// constructors use.
    /// </summary>
    internal static unsafe Alsarel.UI.Models.NGDepthFxDataPrivate* AssignDepthFxData(Alsarel.UI.Models.NGDepthFxDataPrivate* target, NG.DepthFxData* data)
    {
        acal((NG.DepthFxData*)target, data);
        return target;
    }

    /// <summary>
    /// Passes the allocator to acbe.
    /// </summary>
    internal static unsafe void ReleaseDepthFxAllocator(DepthFxAllocator* allocator)
    {
        acbe(allocator);
    }

    /// <summary>
    /// Copies the allocator's first 8 bytes into the iterator, so its first stored pointer becomes
    /// the iterator's position.
    /// </summary>
    internal static unsafe DepthFxIterator* CopyDepthFxIterator(DepthFxAllocator* source, DepthFxIterator* iterator)
    {
        *(long*)iterator = *(long*)source;
        return iterator;
    }

    internal static unsafe NG.DepthFxData* ReadDepthFxData(DepthFxIterator* iterator)
    {
        return *(NG.DepthFxData**)iterator;
    }

    /// <summary>
    /// Steps 56 bytes, one DepthFxData record, matching the _Count * 56 sizing in the allocators.
    /// </summary>
    internal static unsafe DepthFxIterator* AdvanceDepthFxIterator(DepthFxIterator* iterator)
    {
        *(long*)iterator = *(long*)iterator + 56L;
        return iterator;
    }

    /// <summary>
    /// Iterators compare by raw pointer value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDepthFxIteratorNotEqual(LayoutBlock120Size8* iterator, LayoutBlock120Size8* _Right)
    {
        return *(long*)iterator != *(long*)_Right;
    }

    internal static unsafe void NoOpDepthFxAssign(DepthFxAllocator* allocator, NG.DepthFxData* first, NG.DepthFxData* second)
    {
    }

    internal static unsafe DepthFxBufferAllocator* PassThroughDepthFxAllocator(DepthFxBufferAllocator* allocator)
    {
        return allocator;
    }

    internal static unsafe DepthFxBufferAllocatorRef* PassThroughDepthFxBufferRef(LayoutBlock87Size24* owner, DepthFxBufferAllocatorRef* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// The container argument is ignored; only the record address is stored.
    /// </summary>
    internal static unsafe DepthFxIterator* InitDepthFxIterator(DepthFxIterator* iterator, NG.DepthFxData* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    internal static unsafe NG.DepthFxData* ReadDepthFxConstData(LayoutBlock120Size8* iterator)
    {
        return *(NG.DepthFxData**)iterator;
    }

    /// <summary>
    /// Same 56-byte step as AdvanceDepthFxIterator, for the const layout.
    /// </summary>
    internal static unsafe LayoutBlock120Size8* AdvanceDepthFxConstIterator(LayoutBlock120Size8* iterator)
    {
        *(long*)iterator = *(long*)iterator + 56L;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDepthFxConstIteratorEqual(LayoutBlock120Size8* iterator, LayoutBlock120Size8* _Right)
    {
        return *(long*)iterator == *(long*)_Right;
    }

    /// <summary>
    /// ulong.MaxValue / 56 rounded down, the largest count whose 56-byte total fits in a ulong; the
    /// allocator is not read.
    /// </summary>
    internal static unsafe ulong GetDepthFxMaxCount(DepthFxAllocator* allocator)
    {
        return 329406144173384850ul;
    }

    internal static unsafe DepthFxBufferAllocatorRef* PassThroughDepthFxBufferAlloc(DepthFxBufferAllocatorRef* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// The count is not used; the whole block goes to delete.
    /// </summary>
    internal static unsafe void DeallocateDepthFxBuffer(DepthFxBufferAllocatorRef* allocator, NG.DepthFxData* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe LayoutBlock120Size8* InitDepthFxConstIterator(LayoutBlock120Size8* iterator, NG.DepthFxData* _Parg, _Container_base0* _Pvector)
    {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    internal static unsafe void NoOpDepthFxConstAssign(LayoutBlock120Size8* iterator, LayoutBlock120Size8* other)
    {
    }

    internal static unsafe void DeallocateDepthFxBufferZ(DepthFxBufferAllocator* allocator, NG.DepthFxData* _Ptr, ulong _Count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe NG.DepthFxData* AllocateDepthFxBuffer(DepthFxBufferAllocatorRef* allocator, ulong _Count)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 329406144173384850ul ? @new(_Count * 56ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (NG.DepthFxData*)buffer;
    }

    internal static unsafe ulong GetDepthFxMaxAllocCount(DepthFxBufferAllocatorRef* allocator)
    {
        return 329406144173384850ul;
    }

    /// <summary>
    /// Same steps as AllocateDepthFxBuffer, for the other allocator type.
    /// </summary>
    internal static unsafe NG.DepthFxData* AllocateDepthFxBufferZ(DepthFxBufferAllocator* allocator, ulong _Count)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 329406144173384850ul ? @new(_Count * 56ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (NG.DepthFxData*)buffer;
    }

    internal static unsafe ulong GetDepthFxMaxAllocCountZ(DepthFxBufferAllocator* _Al)
    {
        return 329406144173384850ul;
    }

    internal static unsafe ulong GetDepthFxMaxAllocCountZAlt(DepthFxBufferAllocator* allocator)
    {
        return 329406144173384850ul;
    }

    internal static unsafe NG.DepthFxData* PassThroughDepthFxValue(NG.DepthFxData* _Val)
    {
        return _Val;
    }

    internal static unsafe NG.DepthFxData* PassThroughDepthFxArg(NG.DepthFxData* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// A null destination is skipped. If acal throws, constructed stays false and the finally block
    /// calls delete with the pointer in both arguments before the exception keeps propagating; on
    /// success nothing is freed.
    /// </summary>
    internal static unsafe void ConstructDepthFxInPlace(DepthFxBufferAllocatorRef* allocator, NG.DepthFxData* _Ptr, NG.DepthFxData* source)
    {
        if (_Ptr == null)
        {
            return;
        }
        bool constructed = false;
        try
        {
            acal(_Ptr, source);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Same steps as AllocateDepthFxBuffer; typeHint is not read.
    /// </summary>
    internal static unsafe NG.DepthFxData* AllocateDepthFxTyped(ulong _Count, NG.DepthFxData* typeHint)
    {
        if (_Count == 0ul)
        {
            return null;
        }
        void* buffer = _Count <= 329406144173384850ul ? @new(_Count * 56ul) : null;
        if (buffer == null)
        {
            agiq();
            return null;
        }
        return (NG.DepthFxData*)buffer;
    }

    /// <summary>
    /// Same steps as ConstructDepthFxInPlace; the allocator is not read.
    /// </summary>
    internal static unsafe void ConstructDepthFxInPlaceZ(DepthFxBufferAllocator* _Al, NG.DepthFxData* _Ptr, NG.DepthFxData* source)
    {
        if (_Ptr == null)
        {
            return;
        }
        bool constructed = false;
        try
        {
            acal(_Ptr, source);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    internal static unsafe _Nonscalar_ptr_iterator_tag CreateDepthFxIteratorTag(NG.DepthFxData* first, NG.DepthFxData* last)
    {
        return default(_Nonscalar_ptr_iterator_tag);
    }

    /// <summary>
    /// Copy and move both pass 0L and a default tag to acde, so the two calls behave identically.
    /// </summary>
    internal static unsafe NG.DepthFxData* UninitializedCopyDepthFx(NG.DepthFxData* _First, NG.DepthFxData* _Last, NG.DepthFxData* _Dest, DepthFxBufferAllocatorRef* _Al)
    {
        return acde(_First, _Last, _Dest, _Al, 0L, default(_Nonscalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Same steps as ConstructDepthFxInPlace.
    /// </summary>
    internal static unsafe void ConstructDepthFxInPlaceAlt(DepthFxBufferAllocator* allocator, NG.DepthFxData* _Ptr, NG.DepthFxData* source)
    {
        if (_Ptr == null)
        {
            return;
        }
        bool constructed = false;
        try
        {
            acal(_Ptr, source);
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Passes only _Ptr and 0u to acdg; the allocator is not read.
    /// </summary>
    internal static unsafe void DestroyDepthFxRange(DepthFxBufferAllocatorRef* allocator, NG.DepthFxData* _Ptr)
    {
        acdg(_Ptr, 0u);
    }

    internal static unsafe NG.DepthFxData* PassThroughDepthFxSource(NG.DepthFxData* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// Same call as UninitializedCopyDepthFx.
    /// </summary>
    internal static unsafe NG.DepthFxData* UninitializedMoveDepthFx(NG.DepthFxData* _First, NG.DepthFxData* _Last, NG.DepthFxData* _Dest, DepthFxBufferAllocatorRef* _Al)
    {
        return acde(_First, _Last, _Dest, _Al, 0L, default(_Nonscalar_ptr_iterator_tag));
    }
}
