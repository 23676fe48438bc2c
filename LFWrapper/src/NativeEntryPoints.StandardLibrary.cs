/*
 * Unsafe static helpers that work on raw native object layouts through pointers, mostly by reading
 * or writing the first 64-bit word of an object. Many methods are one-liners. Some return one of
 * their pointer arguments unchanged. The Destroy methods pass the object, cast to a base type, to
 * one shared routine. Others reinterpret the first word as a pointer or an int. The allocators all
 * follow one pattern: a zero count returns null without allocating, and an oversized count or a
 * null from @new goes through agiq and returns null. The fixed-size factory methods allocate a
 * block, build into it, and free it in a finally block only when construction throws. Several
 * float initializers read fields that other initializers set, so they must run in a set order.
 */
using System;
using System.Runtime.InteropServices;


internal unsafe partial class NativeEntryPoints
{
    /// <summary>
    /// Copies through __ExceptionPtrCopy and then returns self, so the call can be chained like an
    /// assignment expression.
    /// </summary>
    internal static NativeLayouts.exception_ptr* CopyExceptionPtr(NativeLayouts.exception_ptr* self, NativeLayouts.exception_ptr* _Rhs) { 
        __ExceptionPtrCopy(self, _Rhs);
        return (self); 
    }

    /// <summary>
    /// Passes both arguments to _hypot in the same order and returns its result unchanged.
    /// </summary>
    internal static double hypot(double x, double y)
    {
        return _hypot(x, y);
    }

    /// <summary>
    /// Returns memmove's result cast back to a char pointer. Unlike MoveWideChars, it calls memmove
    /// even when _N is zero.
    /// </summary>
    internal static char* wmemmove(char* _S1, char* _S2, ulong _N)
    {
        // The count is in two-byte characters, so 5 characters move 10 bytes; memmove keeps
        // overlapping ranges correct.
        return (char*)memmove(_S1, _S2, _N * 2);
    }

    /// <summary>
    /// The size is ignored and no memory is obtained; the caller already owns the storage at _Where
    /// and gets the same address back.
    /// </summary>
    internal static void* PlacementNew(ulong size, void* _Where) { 
        return (_Where); 
    }

    /// <summary>
    /// This two-argument overload has an empty body. The Copy…PointerRange methods call it in their
    /// finally blocks, so that step releases nothing.
    /// </summary>
    internal static void delete(void* memory, void* place) { 
    }

    /// <summary>
    /// Returns the destination pointer in both branches, matching what memmove returns.
    /// </summary>
    internal static char* MoveWideChars(char* _First1, char* _First2, ulong _Count)
    {
        char* result;

        // With a zero count memmove is not called, so neither pointer is touched and null pointers
        // are accepted for an empty move.
        if (_Count == 0)
        {
            result = _First1;
        }
        else
        {
            // The count is in UTF-16 units, so it is doubled to a byte count for memmove; ranges
            // may overlap.
            result = (char*)memmove(_First1, _First2, _Count * 2);
        }

        return result;
    }

    /// <summary>
    /// Copies exactly one 16-bit unit, bit for bit, by viewing both chars as ushort.
    /// </summary>
    internal static void CopyWideChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// Byte counterpart of MoveWideChars: _Count is already a byte count, so it is passed to
    /// memmove without scaling.
    /// </summary>
    internal static sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        sbyte* result;

        if (_Count == 0)
        {
            result = _First1;
        }
        else
        {
            // A zero count skips memmove and returns the destination as is; otherwise overlapping
            // source and destination are handled by memmove.
            result = (sbyte*)memmove(_First1, _First2, _Count);
        }

        return result;
    }

    /// <summary>
    /// Copies exactly one byte from _Right to _Left.
    /// </summary>
    internal static void CopyByte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Empty body; neither self nor parent is read or written.
    /// </summary>
    internal static void InitIteratorBase(NativeLayouts._Iterator_base0 * self, void * parent) { 
    }

    /// <summary>
    /// Only the first eight bytes of self are written; the rest of the iterator layout is left as
    /// it was.
    /// </summary>
    internal static void SetIteratorParent(NativeLayouts._Iterator_base12 * self, NativeLayouts._Container_base12 * _Parent) { 
        // Copies the parent's first word into the iterator; a null parent leaves the iterator
        // unchanged.
        if (_Parent != null) *(long *)(((sbyte *)(self))) = *(long *)(_Parent); 
    }

    /// <summary>
    /// Returns self without reading other, so the assignment leaves self unchanged.
    /// </summary>
    internal static NativeLayouts.fn * AssignFunctor(NativeLayouts.fn * self, NativeLayouts.fn * other) { 
        return (self); 
    }

    /// <summary>
    /// Passes the object to agio as its exception base. Every other Destroy method below that takes
    /// an exception-derived type makes the same call; they differ only in the pointer type they
    /// accept.
    /// </summary>
    internal static void DestroyLogicError(NativeLayouts.logic_error * self) { 
        agio((NativeLayouts.exception *)self);
    }

    internal static void DestroyInvalidArgument(NativeLayouts.invalid_argument * self) { 
        agio((NativeLayouts.exception *)self);
    }

    internal static void DestroyOutOfRange(NativeLayouts.out_of_range * self) {
        agio((NativeLayouts.exception *)self);
    }

    internal static void DestroyRuntimeError(NativeLayouts.runtime_error * self) {
        agio((NativeLayouts.exception *)self);
    }

    internal static bool ErrorCategoryEquals(NativeLayouts.error_category * self, NativeLayouts.error_category * _Right) {
        // Categories compare by identity: two distinct objects with the same content are unequal.
        return (self == _Right ? true : false);
    }

    /// <summary>
    /// Reads the first 32 bits of the object as its int value. ErrorConditionValue and
    /// SystemErrorCodeValue read the same offset in their own types.
    /// </summary>
    internal static int ErrorCodeValue(NativeLayouts.error_code * self) { 
        return *(int *)(self); 
    }

    internal static int ErrorConditionValue(NativeLayouts.error_condition * self) { 
        return *(int *)(self); 
    }

    internal static void DestroySystemErrorBase(NativeLayouts._System_error * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroySystemError(NativeLayouts.system_error * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyIosFailure(NativeLayouts.ios_base.failure * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyBadWeekday(boost.gregorian.bad_weekday * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyBadDayOfYear(boost.gregorian.bad_day_of_year * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyBadDayOfMonth(boost.gregorian.bad_day_of_month * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyBadYear(boost.gregorian.bad_year * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    /// <summary>
    /// Returns self unchanged; nothing is read or written.
    /// </summary>
    internal static NativeLayouts._Ignore * IgnoreSelf(NativeLayouts._Ignore * self) { 
        return (self); 
    }

    /// <summary>
    /// Returns self without reading other.
    /// </summary>
    internal static NativeLayouts.gb * AssignGbValue(NativeLayouts.gb * self, NativeLayouts.gb * other) { 
        return (self); 
    }

    /// <summary>
    /// Zeroes the counter word, which is the value ReleaseSharedCount treats as having nothing to
    /// release. Returns self for chaining.
    /// </summary>
    internal static boost.detail.shared_count * ResetSharedCount(boost.detail.shared_count * self) { 
        *(long *)(((sbyte *)(self))) = 0; return (self); 
    }

    internal static void ReleaseSharedCount(boost.detail.shared_count * self) 
    { 
        // A zero counter means nothing is shared, so uze is only called for a non-null counter.
        ulong counter = (ulong)(*(long *)(((sbyte *)(self))));
        if (counter != 0) uze(counter); 
    }

    /// <summary>
    /// r's old word is saved in previous before r is overwritten, so neither value is lost. For
    /// example, self holding A and r holding B end with self holding B and r holding A.
    /// </summary>
    internal static void SwapSharedCount(boost.detail.shared_count * self, boost.detail.shared_count * r) { 
        // Exchanges only the first word of the two counts; no reference counts change.
        boost.detail.sp_counted_base * previous = (boost.detail.sp_counted_base *)(*(long *)(((sbyte *)(r)))); 
        *(long *)(((sbyte *)(r))) = *(long *)(((sbyte *)(self))); 
        *(long *)(((sbyte *)(self))) = (long)previous; 
    }

    internal static void DestroyBadWeakPtr(boost.bad_weak_ptr * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    /// <summary>
    /// Empty body; all three by-value arguments are ignored.
    /// </summary>
    internal static void ClearAnyPointers(boost.detail.sp_any_pointer first, boost.detail.sp_any_pointer second, boost.detail.sp_any_pointer third) { 
    }

    internal static void DestroyBadMonth(boost.gregorian.bad_month * self) {
        agio((NativeLayouts.exception *)self); 
    }

    /// <summary>
    /// Unlike the exception Destroy methods, these three pass the object as a bad_cast to agit
    /// instead of to agio.
    /// </summary>
    internal static void DestroyNegativeOverflow(boost.numeric.negative_overflow * self) { 
        agit((NativeLayouts.bad_cast *)self); 
    }

    internal static void DestroyPositiveOverflow(boost.numeric.positive_overflow * self) { 
        agit((NativeLayouts.bad_cast *)self); 
    }

    internal static void DestroyBadNumericCast(boost.numeric.bad_numeric_cast * self) { 
        agit((NativeLayouts.bad_cast *)self); 
    }

    /// <summary>
    /// Stores agii's result in dbw. InitializeDoa uses the same source for doa, while InitializeDig
    /// uses agij for dig.
    /// </summary>
    internal static void InitializeDbw() { 
        dbw = agii(); 
    }

    internal static void InitializeDoa() { 
        doa = agii(); 
    }

    internal static void InitializeDig() { 
        dig = agij(); 
    }

    internal static int SystemErrorCodeValue(boost.system.error_code * self) { 
        return *(int *)(self); 
    }

    /// <summary>
    /// Views the path as a StdString and passes it to vek with true and 0. ClearPathIterator and
    /// DestroyPathBase make the same call.
    /// </summary>
    internal static void ClearPath(boost.filesystem.FilePath * self) { 
        vek((NativeLayouts.StdString *)self, true, 0); 
    }

    internal static void ClearPathIterator(boost.filesystem.FilePath.iterator * self) { 
        vek((NativeLayouts.StdString *)self, true, 0); 
    }

    /// <summary>
    /// Passes the character range from from up to from_end, the output buffer, and agik's result to
    /// vbb in that order.
    /// </summary>
    internal static void ConvertCharsDefault(char* from, char* from_end, NativeLayouts.Utf8Buffer * to) { 
        vbb(from, from_end, to, agik()); 
    }

    internal static void DestroyExpiredSlot(boost.signals2.expired_slot * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DiscardVoidPointer(void * value) { 
    }

    /// <summary>
    /// Writes 1 to the first byte. MoveScopeGuard writes the same value into the source guard after
    /// a move.
    /// </summary>
    internal static void DismissScopeGuard(boost.multi_index.detail.scope_guard_impl_base * self) { 
        *(sbyte *)(self) = 1; 
    }

    /// <summary>
    /// The flag is read from other before other is overwritten. For example, moving a guard whose
    /// flag is 0 leaves self at 0 and other at 1.
    /// </summary>
    internal static boost.multi_index.detail.scope_guard_impl_base * MoveScopeGuard(boost.multi_index.detail.scope_guard_impl_base * self, boost.multi_index.detail.scope_guard_impl_base * other) { 
        *(byte *)(self) = *(byte *)(other); *(sbyte *)(other) = 1; return (self); 
    }

    /// <summary>
    /// Passes the buffer to vea with true and 0. ClearJsonString and ClearObjectFinder make the
    /// same call on their objects viewed as Utf8Buffer.
    /// </summary>
    internal static void DestroyFoContainer(NativeLayouts.Utf8Buffer * self) { 
        vea(self, true, 0); 
    }

    internal static NativeLayouts.Utf8Buffer * AssignFoFull(NativeLayouts.Utf8Buffer * self, NativeLayouts.Utf8Buffer * _Right) { 
        // Start 0 and ulong.MaxValue as length assign the whole of the right-hand buffer.
        return vcm(self, _Right, 0, ulong.MaxValue); 
    }

    /// <summary>
    /// Same call and arguments as AssignFoFull, so both produce the same result.
    /// </summary>
    internal static NativeLayouts.Utf8Buffer * AssignFoFullRange(NativeLayouts.Utf8Buffer * self, NativeLayouts.Utf8Buffer * _Right) { 
        return vcm(self, _Right, 0, ulong.MaxValue); 
    }

    /// <summary>
    /// Zeroing the word makes GetErrorInfoContainer return null for this object until the word is
    /// set again.
    /// </summary>
    internal static boost.exception_detail.ib * InitErrorInfoBase(boost.exception_detail.ib * self) { 
        *(long *)(((sbyte *)(self))) = 0; return (self); 
    }

    /// <summary>
    /// Passes x's first word, not the x pointer itself, to veg, then returns self.
    /// </summary>
    internal static boost.exception_detail.ib * CopyErrorInfoBase(boost.exception_detail.ib * self, boost.exception_detail.ib * x) { 
        veg(self, *(long *)(((sbyte *)(x)))); return (self); 
    }

    internal static boost.exception_detail.error_info_container * GetErrorInfoContainer(boost.exception_detail.ib * self) { 
        return (boost.exception_detail.error_info_container *)(*(long *)(((sbyte *)(self)))); 
    }

    internal static void DestroyPathBase(NativeLayouts.StdString * self) { 
        vek(self, true, 0); 
    }

    internal static void ClearJqContainer(NativeLayouts.NativeBlock07 * self) { 
        veq(self); 
    }

    /// <summary>
    /// Returns the word that InitDeFromChars stores, so a pointer passed to that method comes back
    /// here unchanged.
    /// </summary>
    internal static char* GetDeBuffer(NativeLayouts.de * self) { 
        return (char*)(*(long *)(((sbyte *)(self)))); 
    }

    /// <summary>
    /// Reinterprets the first word as the implementation pointer; no null check is made.
    /// </summary>
    internal static boost.filesystem.filesystem_error.m_imp * GetFilesystemErrorImp(boost.gk * self) { 
        return (boost.filesystem.filesystem_error.m_imp *)(*(long *)(((sbyte *)(self)))); 
    }

    /// <summary>
    /// Returns its argument unchanged. The Identity methods that follow do the same for their own
    /// types.
    /// </summary>
    internal static boost.jv * IdentityJv2(boost.jv * self) { 
        return (self); 
    }

    internal static boost.jw * IdentityJw(boost.jw * self) { 
        return (self); 
    }

    internal static boost.jx * IdentityJx(boost.jx * self) { 
        return (self); 
    }

    internal static boost.jy * IdentityJy(boost.jy * self) { 
        return (self); 
    }

    internal static boost.jz * IdentityJz(boost.jz * self) { 
        return (self); 
    }

    internal static boost.ka * IdentityKa(boost.ka * self) { 
        return (self); 
    }

    internal static boost.kb * IdentityKb(boost.kb * self) { 
        return (self); 
    }

    internal static boost.kc * IdentityKc(boost.kc * self) { 
        return (self); 
    }

    internal static boost.kd * IdentityKd(boost.kd * self) { 
        return (self); 
    }

    /// <summary>
    /// Stores the raw address of p in the first word of self and returns self; no counts are
    /// adjusted in this method.
    /// </summary>
    internal static boost.ke * AssignForeignWeakPtr(boost.ke * self, boost.signals2.detail.foreign_weak_ptr_impl_base * p) { 
        *(long *)(((sbyte *)(self))) = (long)p; return (self); 
    }

    /// <summary>
    /// Returns self without reading other.
    /// </summary>
    internal static NativeLayouts.ku * AssignKu(NativeLayouts.ku * self, NativeLayouts.ku * other) { 
        return (self); 
    }

    /// <summary>
    /// Returns target unchanged; self is not read.
    /// </summary>
    internal static NativeLayouts.kw * ConvertKwFromKv(NativeLayouts.kv * self, NativeLayouts.kw * target) { 
        return (target); 
    }

    /// <summary>
    /// Unlike AssignKu, this returns the target argument rather than self; nothing is copied.
    /// </summary>
    internal static NativeLayouts.kw * AssignKw(NativeLayouts.kw * self, NativeLayouts.kw * target) { 
        return (target); 
    }

    internal static NativeLayouts.la * IdentityLa(NativeLayouts.la * self) { 
        return (self); 
    }

    internal static NativeLayouts.lc * ConvertLcFromLb(NativeLayouts.lb * self, NativeLayouts.lc * target) { 
        return (target); 
    }

    internal static NativeLayouts.lc * AssignLc(NativeLayouts.lc * self, NativeLayouts.lc * target) { 
        return (target); 
    }

    internal static NativeLayouts.li * IdentityLi(NativeLayouts.li * self) { 
        return (self); 
    }

    /// <summary>
    /// Only _Parg is stored; _Pstring is not read.
    /// </summary>
    internal static NativeLayouts.de * InitDeFromChars(NativeLayouts.de * self, char* _Parg, NativeLayouts._Container_base0 * _Pstring) { 
        *(long *)(((sbyte *)(self))) = (long)_Parg; return (self); 
    }

    internal static NativeLayouts.ku * IdentityKu(NativeLayouts.ku * self) { 
        return (self); 
    }

    internal static NativeLayouts.kw * KwSelf(NativeLayouts.kw * self) { 
        return (self); 
    }

    /// <summary>
    /// Returns self; _Right is not read.
    /// </summary>
    internal static NativeLayouts.kw * KwReturnSelfFromKu(NativeLayouts.kw * self, NativeLayouts.ku * _Right) { 
        return (self); 
    }

    /// <summary>
    /// Only _Ptr reaches the one-argument delete; _Count is not used.
    /// </summary>
    internal static void DeallocateKwBuffer(NativeLayouts.kw * self, sbyte * _Ptr, ulong _Count) { 
        delete(_Ptr); 
    }

    internal static NativeLayouts.ku * IdentityKuAlloc(NativeLayouts.ku * self, NativeLayouts.ku * _Al) { 
        return (self); 
    }

    internal static NativeLayouts.lc * IdentityLc(NativeLayouts.lc * self) { 
        return (self); 
    }

    internal static NativeLayouts.lc * IdentityLcFromLa(NativeLayouts.lc * self, NativeLayouts.la * _Right) { 
        return (self); 
    }

    internal static void DeallocateLcBuffer(NativeLayouts.lc * self, char* _Ptr, ulong _Count) { 
        delete(_Ptr); 
    }

    internal static NativeLayouts.la * IdentityLaAlloc(NativeLayouts.la * self, NativeLayouts.la * _Al) { 
        return (self); 
    }

    /// <summary>
    /// Empty body; the range pointers are not read.
    /// </summary>
    internal static void NoOpJqRange(NativeLayouts.NativeBlock07 * self, int* _First, int* _Last) { 
    }

    /// <summary>
    /// Returns target unchanged; self is not read.
    /// </summary>
    internal static NativeLayouts.my * ConvertMyFromLj(NativeLayouts.LayoutBlock108Size24 * self, NativeLayouts.my * target) { 
        return (target); 
    }

    internal static void DeallocateMyBuffer(NativeLayouts.my * self, int* _Ptr, ulong _Count) { 
        delete(_Ptr); 
    }

    internal static ulong GetFoMaxSize(NativeLayouts.Utf8Buffer * self) { 
        // One less than the largest ulong, leaving one value free below the full range.
        return ulong.MaxValue - 1;
    }

    /// <summary>
    /// Returns target, not self; nothing is copied.
    /// </summary>
    internal static NativeLayouts.ku * AssignKuBase(NativeLayouts.ku * self, NativeLayouts.ku * target) { 
        return (target); 
    }

    /// <summary>
    /// Passes _Ptr alone to delete; count is not used.
    /// </summary>
    internal static void DeallocateKuBuffer(NativeLayouts.ku * self, sbyte * _Ptr, ulong count) { 
        delete(_Ptr); 
    }

    internal static ulong GetGaMaxSize(NativeLayouts.StdString * self) { 
        // One less than 2^63 - 1, leaving room below the two-byte element limit.
        return (ulong)0x7ffffffffffffffe;
    }

    internal static NativeLayouts.la * AssignLaBase(NativeLayouts.la * self, NativeLayouts.la * target) { 
        return (target); 
    }

    internal static NativeLayouts.la * AssignLa(NativeLayouts.la * self, NativeLayouts.la * other) { 
        return (self); 
    }

    internal static void DeallocateLaBuffer(NativeLayouts.la * self, char* _Ptr, ulong count) { 
        delete(_Ptr); 
    }

    internal static ulong GetJqMaxSize(NativeLayouts.NativeBlock07 * self) { 
        // 2^62 - 1, the largest element count whose four-byte size fits in 64 bits.
        return ((ulong)0x3fffffffffffffff);
    }

    internal static void DeallocateLiBuffer(NativeLayouts.li * self, int* _Ptr, ulong count) { 
        delete(_Ptr); 
    }

    internal static NativeLayouts.my * IdentityMy(NativeLayouts.my * self) { 
        return (self); 
    }

    internal static int* AllocateMyBuffer(NativeLayouts.my * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // 4611686018427387903 is 2^62 - 1, the largest count whose byte size (count * 4) still
            // fits in 64 bits; anything larger would wrap, so it is rejected first.
            if (4611686018427387903 < _Count) { agiq(); return (null); }
            // Both the size check and a failed allocation go through agiq and return null; a zero
            // count returns null without allocating.
            buffer = @new(_Count * 4); if (buffer == null) { agiq(); return (null); }
        }
        return ((int *)(buffer));
    }

    internal static sbyte* AllocateKwBuffer(NativeLayouts.kw * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // No ulong exceeds ulong.MaxValue, so this check never fires; one byte per element
            // means the size cannot overflow.
            if (ulong.MaxValue < _Count) { agiq(); return (null); }
            buffer = @new(_Count); if (buffer == null) { agiq(); return (null); }
        }
        return ((sbyte *)(buffer));
    }

    /// <summary>
    /// One-byte elements allow the whole ulong range as an element count.
    /// </summary>
    internal static ulong GetKwMaxSize(NativeLayouts.kw * self) { 
        return (ulong.MaxValue); 
    }

    internal static char* AllocateLcBuffer(NativeLayouts.lc * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // 9223372036854775807 is 2^63 - 1, the largest count for which count * 2 bytes does
            // not overflow.
            if (9223372036854775807 < _Count) { agiq(); return (null); }
            buffer = @new(_Count * 2); if (buffer == null) { agiq(); return (null); }
        }
        return ((char *)(buffer));
    }

    internal static ulong GetLcMaxSize(NativeLayouts.lc * self) { 
        // Matches the 2^63 - 1 count limit checked in the two-byte allocators.
        return ((ulong)0x7fffffffffffffff);
    }

    /// <summary>
    /// Same four-byte pattern as AllocateMyBuffer; a count of 3 asks for 12 bytes.
    /// </summary>
    internal static int* AllocateLiBuffer(NativeLayouts.li * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // Same 2^62 - 1 limit as the other four-byte buffers, keeping count * 4 within 64
            // bits.
            if (4611686018427387903 < _Count) { agiq(); return (null); }
            buffer = @new(_Count * 4); if (buffer == null) { agiq(); return (null); }
        }
        return ((int *)(buffer));
    }

    internal static ulong GetMyMaxSize(NativeLayouts.my * self) { 
        // Matches the 2^62 - 1 count limit checked in the four-byte allocators.
        return ((ulong)0x3fffffffffffffff);
    }

    /// <summary>
    /// Same one-byte pattern as AllocateKwBuffer, so a count of n requests n bytes.
    /// </summary>
    internal static sbyte* AllocateKuBuffer(NativeLayouts.ku * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            if (ulong.MaxValue < _Count) { agiq(); return (null); }
            buffer = @new(_Count); if (buffer == null) { agiq(); return (null); }
        }
        return ((sbyte *)(buffer));
    }

    internal static ulong GetKuAllocMaxSize(NativeLayouts.ku * _Al) { 
        return (ulong.MaxValue); 
    }

    internal static char* AllocateLaBuffer(NativeLayouts.la * self, ulong _Count) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // Two bytes per element, so the count limit is 2^63 - 1 to keep count * 2 from
            // wrapping.
            if (9223372036854775807 < _Count) { agiq(); return (null); }
            buffer = @new(_Count * 2); if (buffer == null) { agiq(); return (null); }
        }
        return ((char *)(buffer));
    }

    /// <summary>
    /// These allocator limits follow the element sizes: 2^63 - 1 for the two-byte La buffers, 2^62
    /// - 1 for the four-byte Li buffers, and ulong.MaxValue for the one-byte Ku buffers.
    /// </summary>
    internal static ulong GetLaAllocMaxSize(NativeLayouts.la * _Al) { 
        return ((ulong)0x7fffffffffffffff);
    }

    internal static ulong GetLiAllocMaxSize(NativeLayouts.li * _Al) { 
        return ((ulong)0x3fffffffffffffff);
    }

    internal static ulong GetKuMaxSize(NativeLayouts.ku * self) { 
        return (ulong.MaxValue); 
    }

    internal static ulong GetLaMaxSize(NativeLayouts.la * self) { 
        return ((ulong)0x7fffffffffffffff);
    }

    internal static ulong GetLiMaxSize(NativeLayouts.li * self) { 
        return ((ulong)0x3fffffffffffffff);
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static NativeLayouts.Utf8Buffer * IdentityFoArg(NativeLayouts.Utf8Buffer * _Arg) { 
        return (_Arg); 
    }

    internal static void CopyKwPointerRange(NativeLayouts.kw * self, sbyte** _Ptr, sbyte** source) 
    { 
        // The completed flag is set on every normal path, so the finally block only runs its
        // cleanup when the pointer copy throws; a null destination is a no-op.
        sbyte** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            // A null slot returns with completed already set, so source is never read and the
            // finally step does nothing.
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    /// <summary>
    /// Empty body; the slot is left as it is.
    /// </summary>
    internal static void ReleaseKwPointer(NativeLayouts.kw * self, sbyte** _Ptr) { 
    }

    internal static sbyte* IdentitySbytePtr(sbyte* _Val) { 
        return (_Val); 
    }

    /// <summary>
    /// Same null check and single eight-byte copy as CopyKwPointerRange, applied to char pointer
    /// slots.
    /// </summary>
    internal static void CopyLcPointerRange(NativeLayouts.lc * self, char** _Ptr, char** source) 
    { 
        char** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    /// <summary>
    /// Empty body; the slot is left as it is.
    /// </summary>
    internal static void ReleaseLcPointer(NativeLayouts.lc * self, char** _Ptr) { 
    }

    internal static char* IdentityCharPtr(char* _Val) { 
        return (_Val); 
    }

    /// <summary>
    /// Empty body; the range and allocator are not read.
    /// </summary>
    internal static void NoOpMyRange(int* _First, int* _Last, NativeLayouts.my * _Al) { 
    }

    /// <summary>
    /// A version of the four-byte allocator that takes no self argument; 5 ints request 20 bytes.
    /// </summary>
    internal static int * AllocateIntBuffer(ulong _Count, int * hint) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // The limit keeps count * 4 within 64 bits; the hint argument is not used.
            if (4611686018427387903 < _Count) { agiq(); return (null); }
            buffer = @new(_Count * 4); if (buffer == null) { agiq(); return (null); }
        }
        return ((int *)(buffer));
    }

    /// <summary>
    /// hint is not read. A count of n requests n bytes, and zero returns null without allocating.
    /// </summary>
    internal static sbyte * AllocateByteBuffer(ulong _Count, sbyte * hint) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            if (ulong.MaxValue < _Count) { agiq(); return (null); }
            buffer = @new(_Count); if (buffer == null) { agiq(); return (null); }
        }
        return ((sbyte *)(buffer));
    }

    /// <summary>
    /// A version of the two-byte allocator that takes no self argument; 6 chars request 12 bytes.
    /// </summary>
    internal static char * AllocateCharBuffer(ulong _Count, char * hint) 
    { 
        void * buffer = null;
        if (_Count != 0)
        {
            // The limit keeps count * 2 within 64 bits; the hint argument is not used.
            if (9223372036854775807 < _Count) { agiq(); return (null); }
            buffer = @new(_Count * 2); if (buffer == null) { agiq(); return (null); }
        }
        return ((char *)(buffer));
    }

    /// <summary>
    /// Views the separator as a NativeBlock07 and passes it to veq, the same call ClearJqContainer
    /// makes.
    /// </summary>
    internal static void ClearOffsetSeparator(boost.offset_separator * self) { 
        veq((NativeLayouts.NativeBlock07 *)self); 
    }

    /// <summary>
    /// Copies the first word of self into target; GetEhPointer later reads that word back as an int
    /// pointer.
    /// </summary>
    internal static NativeLayouts.eh * CopyJqToEh(NativeLayouts.NativeBlock07 * self, NativeLayouts.eh * target) { 
        *(long *)(((sbyte *)(target))) = *(long *)(((sbyte *)(self))); return (target); 
    }

    /// <summary>
    /// Returns target; nothing is copied.
    /// </summary>
    internal static NativeLayouts.my * AssignMy(NativeLayouts.my * self, NativeLayouts.my * target) { 
        return (target); 
    }

    /// <summary>
    /// Returns self; _Right is not read.
    /// </summary>
    internal static NativeLayouts.my * AssignMyFromLi(NativeLayouts.my * self, NativeLayouts.li * _Right) { 
        return (self); 
    }

    internal static NativeLayouts.li * IdentityLiAlloc(NativeLayouts.li * self, NativeLayouts.li * _Al) { 
        return (self); 
    }

    /// <summary>
    /// Stores _Parg as the first word, which GetEhPointer returns; _Pvector is not read.
    /// </summary>
    internal static NativeLayouts.eh * InitEhFromInts(NativeLayouts.eh * self, int* _Parg, NativeLayouts._Container_base0 * _Pvector) { 
        *(long *)(((sbyte *)(self))) = (long)_Parg; return (self); 
    }

    /// <summary>
    /// Returns target, not self.
    /// </summary>
    internal static NativeLayouts.li * AssignLi(NativeLayouts.li * self, NativeLayouts.li * target) { 
        return (target); 
    }

    /// <summary>
    /// Returns self without reading other.
    /// </summary>
    internal static NativeLayouts.li * AssignLiOperator(NativeLayouts.li * self, NativeLayouts.li * other) { 
        return (self); 
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static sbyte** IdentitySbytePtrPtr(sbyte** _Arg) { 
        return (_Arg); 
    }

    /// <summary>
    /// Same null check and single eight-byte copy as CopyKwPointerRange; _Al is not read.
    /// </summary>
    internal static void CopyKuPointerRange(NativeLayouts.ku * _Al, sbyte** _Ptr, sbyte** source) 
    { 
        sbyte** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    /// <summary>
    /// Empty body.
    /// </summary>
    internal static void ReleaseKuPointer(NativeLayouts.ku * _Al, sbyte** _Ptr) { 
    }

    internal static char** IdentityCharPtrPtr(char** _Arg) { 
        return (_Arg); 
    }

    /// <summary>
    /// Same null check and single eight-byte copy as CopyLcPointerRange; _Al is not read.
    /// </summary>
    internal static void CopyLaPointerRange(NativeLayouts.la * _Al, char** _Ptr, char** source) 
    { 
        char** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    internal static void ReleaseLaPointer(NativeLayouts.la * _Al, char** _Ptr) { 
    }

    /// <summary>
    /// first and last are not read; the result is always the default tag value.
    /// </summary>
    internal static NativeLayouts._Scalar_ptr_iterator_tag MakeScalarPtrIteratorTag(int* first, int* last) { 
        NativeLayouts._Scalar_ptr_iterator_tag tag = default(NativeLayouts._Scalar_ptr_iterator_tag);
        return (tag); 
    }

    /// <summary>
    /// Empty body; none of the arguments are read.
    /// </summary>
    internal static void NoOpMyRangeTagged(int* _First, int* _Last, NativeLayouts.my * _Al, NativeLayouts._Scalar_ptr_iterator_tag tag) { 
    }

    /// <summary>
    /// Returns self; pointee is not stored.
    /// </summary>
    internal static boost.detail.sp_any_pointer * AssignAnyPointerFromGr(boost.detail.sp_any_pointer * self, boost.gr * pointee) { 
        return (self); 
    }

    /// <summary>
    /// Returns self; pointee is not stored.
    /// </summary>
    internal static boost.detail.sp_any_pointer * AssignAnyPointerFromTrackable(boost.detail.sp_any_pointer * self, boost.signals2.detail.trackable_pointee * pointee) { 
        return (self); 
    }

    /// <summary>
    /// Same pattern as CopyKuPointerRange, with self in place of the allocator argument.
    /// </summary>
    internal static void CopyKuPointerRangeDirect(NativeLayouts.ku * self, sbyte** _Ptr, sbyte** source) 
    { 
        sbyte** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    internal static void ReleaseKuPointerDirect(NativeLayouts.ku * self, sbyte** _Ptr) { 
    }

    /// <summary>
    /// Same pattern as CopyLaPointerRange, with self in place of the allocator argument.
    /// </summary>
    internal static void CopyLaPointerRangeDirect(NativeLayouts.la * self, char** _Ptr, char** source) 
    { 
        char** target = _Ptr; bool completed = false; try { if (_Ptr == null) 
        { 
            completed = true; return; 
        } 
        *(long *)(_Ptr) = *(long *)(source); completed = true; }
        finally { if (!completed)  delete(target, _Ptr); }
    }

    internal static void ReleaseLaPointerDirect(NativeLayouts.la * self, char** _Ptr) { 
    }

    /// <summary>
    /// Always returns null, whatever typeInfo is.
    /// </summary>
    internal static void* GetSuNullTypeInfo(boost.detail.@su * self, type_info * typeInfo) { 
        return (null); 
    }

    /// <summary>
    /// Always returns null.
    /// </summary>
    internal static void* GetSuNull(boost.detail.@su * self) { 
        return (null); 
    }

    /// <summary>
    /// Releases the pointee through the one-argument delete.
    /// </summary>
    internal static void DeleteTrackablePointee(boost.signals2.detail.trackable_pointee * x) { 
        delete(x); 
    }

    internal static int* IdentityIntPtr(int* _Src) { 
        return (_Src); 
    }

    /// <summary>
    /// Writes the address in _Src into the slot at _Dest and returns _Dest for chaining.
    /// </summary>
    internal static int** AssignIntPtrPtr(int ** _Dest, int* _Src) { 
        *(long *)(_Dest) = (long)_Src; return (_Dest); 
    }

    /// <summary>
    /// Reads back the word stored by InitEhFromInts or CopyJqToEh as an int pointer.
    /// </summary>
    internal static int * GetEhPointer(NativeLayouts.eh * self) { 
        return (int *)(*(long *)(((sbyte *)(self)))); 
    }

    /// <summary>
    /// Same as MakeScalarPtrIteratorTag; the range arguments are ignored.
    /// </summary>
    internal static NativeLayouts._Scalar_ptr_iterator_tag MakeScalarTagAlt(int* first, int* last) { 
        NativeLayouts._Scalar_ptr_iterator_tag tag = default(NativeLayouts._Scalar_ptr_iterator_tag);
        return (tag); 
    }

    /// <summary>
    /// Allocates a second, independent handle to the same target, so r keeps its own handle. Each
    /// handle needs its own FreeGcHandle call.
    /// </summary>
    internal static GcHandleHolder * AllocateGcHandleCopy(GcHandleHolder * self, GcHandleHolder * r) 
    { 
        // The holder stores a GCHandle as a raw 64-bit value; it is turned back into a GCHandle to
        // read its target.
        IntPtr handlePointer = new IntPtr(*(long *)(((sbyte *)(r))));
        // Converting IntPtr.Zero to a GCHandle throws InvalidOperationException, so r must hold an
        // allocated handle.
        GCHandle source = (GCHandle)(handlePointer);
        *(long *)(((sbyte *)(self))) = (long)((IntPtr)GCHandle.Alloc(source.Target)).ToPointer();
        return (self);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeGcHandle(GcHandleHolder * self) 
    { 
        // The stored value must be a live handle allocated by GCHandle.Alloc; freeing it twice or
        // freeing zero throws.
        IntPtr handlePointer = new IntPtr(*(long *)(((sbyte *)(self))));
        GCHandle handle = (GCHandle)(handlePointer);
        // After Free the slot is zeroed so the holder no longer refers to the released handle.
        handle.Free();
        *(long *)(((sbyte *)(self))) = 0;
    }

    /// <summary>
    /// Views self as an aaw and passes it to vsm, the same call ClearAaw makes.
    /// </summary>
    internal static void ClearAat(boost.aat * self) { 
        vsm((boost.aaw *)self); 
    }

    /// <summary>
    /// Self's word is zeroed before vsn runs, so vsn always starts from a zero word in self.
    /// AssignAaw follows the same order.
    /// </summary>
    internal static boost.aat * AssignAat(boost.aat * self, boost.aat * f) { 
        *(long *)(((sbyte *)(self))) = 0; 
        vsn((boost.aaw *)self, (boost.aaw *)f); 
        return (self); 
    }

    internal static void ClearAaw(boost.aaw * self) { 
        vsm(self); 
    }

    internal static boost.detail.function.aaz * GetAawFunctionPtr(boost.aaw * self) { 
        // The low bit of the stored word is a flag, so it is masked off (& -2) before the value is
        // used as a pointer; 0x1001 gives 0x1000.
        return (boost.detail.function.aaz *)(*(long *)(((sbyte *)(self))) & -2); 
    }

    internal static boost.aaw * AssignAaw(boost.aaw * self, boost.aaw * f) { 
        *(long *)(((sbyte *)(self))) = 0; 
        vsn(self, f); 
        return (self); 
    }

    internal static void NoOpException(NativeLayouts.exception * exception) { 
    }

    internal static bool FunctionBaseHasValue(boost.function_base * self) { 
        // Tests only the low flag bit of the stored word, not whether the pointer part is set.
        return ((((ulong)(*(long *)(((sbyte *)(self))))) & 1) != 0 ? true : false); 
    }

    /// <summary>
    /// After this, FunctionBaseIsEmpty returns true and FunctionBaseHasValue returns false for the
    /// object.
    /// </summary>
    internal static boost.function_base * ResetFunctionBase(boost.function_base * self) { 
        *(long *)(((sbyte *)(self))) = 0; return (self); 
    }

    internal static void DestroyBadFunctionCall(boost.bad_function_call * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static bool FunctionBaseIsEmpty(boost.function_base * self) { 
        // Empty means the whole word is zero, flag bit included.
        return ((*(long *)(((sbyte *)(self))) == 0) ? true : false); 
    }

    /// <summary>
    /// Empty body; the property name is not read. The same holds for NotifyPropertyChanging.
    /// </summary>
    internal static void NotifyPropertyChanged(BelsaTia.Messenger * self, sbyte * propertyName) { 
    }

    internal static void NotifyPropertyChanging(BelsaTia.Messenger * self, sbyte * propertyName) { 
    }

    internal static void DestroyJsonException(json.Exception * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyJsonScanException(json.Reader.ScanException * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyJsonParseException(json.Reader.ParseException * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void NoOpAho(NativeLayouts.aho * self) { 
    }

    internal static void NoOpAhp(NativeLayouts.StorageRef * self) { 
    }

    internal static void ClearJsonString(json.JsonValue * self) { 
        vea((NativeLayouts.Utf8Buffer *)self, true, 0); 
    }

    /// <summary>
    /// Every Visit method of this visitor has an empty body and ignores its argument.
    /// </summary>
    internal static void VisitArray(json.UnknownElement.ConstCastVisitor * self, json.Array * array) { 
    }

    internal static void VisitObject(json.UnknownElement.ConstCastVisitor * self, json.Object * @object) { 
    }

    internal static void VisitNumber(json.UnknownElement.ConstCastVisitor * self, json.JsonNumber * number) { 
    }

    internal static void VisitString(json.UnknownElement.ConstCastVisitor * self, json.JsonValue * @string) { 
    }

    internal static void VisitBoolean(json.UnknownElement.ConstCastVisitor * self, json.JsonBool * boolean) { 
    }

    internal static void VisitNull(json.UnknownElement.ConstCastVisitor * self, json.Null * @null) { 
    }

    internal static void ClearObjectFinder(json.Object.Finder * self) { 
        vea((NativeLayouts.Utf8Buffer *)self, true, 0); 
    }

    /// <summary>
    /// Views both objects as ObjectStorage and returns wyi's result unchanged.
    /// </summary>
    internal static bool EqualObjects(json.Object * self, json.Object * @object) { 
        return wyi((NativeLayouts.ObjectStorage *)self, (NativeLayouts.ObjectStorage *)@object); 
    }

    /// <summary>
    /// Views both arrays as ArrayStorage and returns wyj's result unchanged.
    /// </summary>
    internal static bool EqualArrays(json.Array * self, json.Array * array) { 
        return wyj((NativeLayouts.ArrayStorage *)self, (NativeLayouts.ArrayStorage *)array); 
    }

    internal static bool EqualNulls(json.Null * self, json.Null * trivial) { 
        // Any two null values compare equal.
        return (true); 
    }

    internal static void InitializeGrx() { 
        // sqrt(3)/2 ≈ 0.8660, computed in double and stored as float.
        grx = (float)(Math.Sqrt((float) 3) * 0.5); 
    }

    internal static void InitializeGrv() { 
        // 2/sqrt(3) ≈ 1.1547; the root is rounded to float before dividing.
        grv = (float)(2 / (double)(float)Math.Sqrt((float) 3)); 
    }

    internal static void InitializeGrt() { 
        // sqrt(3)/4 ≈ 0.4330.
        grt = (float)(Math.Sqrt((float) 3) * 0.25); 
    }

    internal static void InitializeGrr() { 
        // 1/sqrt(3) ≈ 0.5774, using the float-rounded root.
        grr = (float)(1 / (double)(float)Math.Sqrt((float) 3)); 
    }

    /// <summary>
    /// sqrt(2) ≈ 1.4142, rounded to float.
    /// </summary>
    internal static void InitializeGrp() { 
        grp = (float)(Math.Sqrt((float) 2)); 
    }

    /// <summary>
    /// sqrt(3) ≈ 1.7321, rounded to float.
    /// </summary>
    internal static void InitializeGrn() { 
        grn = (float)(Math.Sqrt((float) 3)); 
    }

    internal static void InitializeGrl() { 
        // 1/sqrt(2) ≈ 0.7071, using the float-rounded root.
        grl = (float)(1 / (double)(float)Math.Sqrt((float) 2)); 
    }

    /// <summary>
    /// Depends on grk already being set; a zero grk gives infinity.
    /// </summary>
    internal static void InitializeGri() { 
        // 1d forces double division before the result is rounded to float; a grk of 4 gives 0.25.
        gri = (float)(1d / grk); 
    }

    /// <summary>
    /// Computed in double and rounded once to float; grk 3 and grh 2 give 1.5.
    /// </summary>
    internal static void InitializeGrf() { 
        // Depends on grk and grh being set first; a zero grh gives infinity or NaN.
        grf = (float)((double)grk / grh); 
    }

    /// <summary>
    /// With grh 2 and gri 0.25, grd becomes 0.5.
    /// </summary>
    internal static void InitializeGrd() { 
        // Must run after InitializeGri, since it reads gri.
        grd = (float)((double)grh * gri); 
    }

    internal static LFE.FxData * CreateFxColorizeData(LFE.FxColorizeData * source) 
    { 
        // 80 bytes is the object size agiv builds in place; if agiv throws, the finally block
        // frees the raw memory, and a failed allocation yields null.
        LFE.FxColorizeData * copy = (LFE.FxColorizeData *)(@new(((ulong)80)));
        bool completed = false;
        LFE.FxColorizeData * result;
        try { if (copy != null) 
        { 
            result = agiv(copy, source); completed = true; 
        } 
        else
        {
            result = null; completed = true; 
        }
        }
        finally { if (!completed) delete(copy); }
        // A null from @new comes through as a null FxData pointer, so callers need to check the
        // result.
        return ((LFE.FxData *)(result));
    }

    internal static LFE.FxData * CreateFxImageData(LFE.FxImageData * source) 
    { 
        // 152 bytes is the size vxt constructs into; the raw block is freed only when vxt throws.
        LFE.FxImageData * copy = (LFE.FxImageData *)(@new(((ulong)152)));
        bool completed = false;
        LFE.FxImageData * result;
        try { if (copy != null) 
        { 
            result = vxt(copy, source); completed = true; 
        } 
        else
        {
            result = null; completed = true; 
        }
        }
        finally { if (!completed) delete(copy); }
        // As in CreateFxColorizeData, a failed allocation yields a null FxData pointer.
        return ((LFE.FxData *)(result));
    }

    /// <summary>
    /// Copies one 32-bit value from t_ into self and returns self.
    /// </summary>
    internal static boost.serialization.version_type * AssignVersionType(boost.serialization.version_type * self, boost.serialization.version_type * t_) { 
        *(int *)(((sbyte *)(self))) = *(int *)(((sbyte *)(t_))); return (self); 
    }

    /// <summary>
    /// Copies one 64-bit value, in contrast to the 32-bit copy in AssignVersionType.
    /// </summary>
    internal static boost.serialization.collection_size_type * AssignCollectionSizeType(boost.serialization.collection_size_type * self, boost.serialization.collection_size_type * t_) { 
        *(long *)(((sbyte *)(self))) = *(long *)(((sbyte *)(t_))); return (self); 
    }

    /// <summary>
    /// Returns self without reading other.
    /// </summary>
    internal static boost.multi_index.detail.unbounded_helper * AssignUnboundedHelper(boost.multi_index.detail.unbounded_helper * self, boost.multi_index.detail.unbounded_helper * other) { 
        return (self); 
    }

    /// <summary>
    /// Views the holder as a FunctionBase and passes it to wlt.
    /// </summary>
    internal static void DestroyAir(boost.FunctionHolder * self) { 
        wlt((boost.FunctionBase *)self); 
    }

    /// <summary>
    /// Copies one 32-bit value from other into self; AssignBarrierReseter does the same for its
    /// type.
    /// </summary>
    internal static boost.thread.id * AssignThreadId(boost.thread.id * self, boost.thread.id * other) { 
        *(int *)(((sbyte *)(self))) = *(int *)(((sbyte *)(other))); return (self); 
    }

    internal static boost.thread_detail.default_barrier_reseter * AssignBarrierReseter(boost.thread_detail.default_barrier_reseter * self, boost.thread_detail.default_barrier_reseter * other) { 
        *(int *)(((sbyte *)(self))) = *(int *)(((sbyte *)(other))); return (self); 
    }

    internal static void DestroyFutureError(boost.future_error * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyBrokenPromise(boost.broken_promise * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyFutureAlreadyRetrieved(boost.future_already_retrieved * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyPromiseAlreadySatisfied(boost.promise_already_satisfied * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    internal static void DestroyPromiseMoved(boost.promise_moved * self) { 
        agio((NativeLayouts.exception *)self); 
    }

    /// <summary>
    /// Views self as an aap and passes it to wgr.
    /// </summary>
    internal static void DestroyAao(boost.aao * self) { 
        wgr((boost.aap *)self); 
    }

    /// <summary>
    /// The iterator receives the storage's first word as its node pointer, so AclEquals treats two
    /// iterators made this way from the same storage as equal.
    /// </summary>
    internal static NativeLayouts.ListIterator * CopyAkjToAcl(NativeLayouts.ObjectStorage * self, NativeLayouts.ListIterator * target) { 
        *(long *)(((sbyte *)(target))) = *(long *)(((sbyte *)(self))); return (target); 
    }

    internal static bool AclEquals(NativeLayouts.ListIterator * self, NativeLayouts.ListIterator * _Right) { 
        // Two iterators are equal when their stored node pointers are equal.
        return ((*(long *)(((sbyte *)(self))) == *(long *)(((sbyte *)(_Right)))) ? true : false); 
    }

    /// <summary>
    /// The negation of AclEquals written out inline: equal words give false, and different words
    /// give true.
    /// </summary>
    internal static bool AclNotEquals(NativeLayouts.ListIterator * self, NativeLayouts.ListIterator * _Right) { 
        return ((((*(long *)(((sbyte *)(self))) == *(long *)(((sbyte *)(_Right)))) ? true : false) == false) ? true : false); 
    }

    internal static json.UnknownElement.Imp * CreateUnknownElementImp(json.UnknownElement.aha * source) 
    { 
        // 40 bytes are allocated for the copy made by whn; on exception the block is freed, on
        // null allocation the result is null.
        json.UnknownElement.aha * copy = (json.UnknownElement.aha *)(@new(((ulong)40)));
        bool completed = false;
        json.UnknownElement.aha * result;
        try { if (copy != null) 
        { 
            result = whn(copy, source); completed = true; 
        } 
        else
        {
            result = null; completed = true; 
        }
        }
        finally { if (!completed) delete(copy); }
        // A null allocation comes through as a null Imp pointer.
        return ((json.UnknownElement.Imp *)(result));
    }

    /// <summary>
    /// Passes self to wll unchanged.
    /// </summary>
    internal static void ClearAmh(NativeLayouts.MaxSizeProvider * self) { 
        wll(self); 
    }

    internal static boost.BoostAibIterator * GetAmhElement(NativeLayouts.MaxSizeProvider * self, ulong _Pos) { 
        // Elements are 16 bytes apart from the base pointer held in the first word, so position 3
        // is base + 48; the position is not range-checked.
        return (boost.BoostAibIterator *)(((long)(_Pos * 16)) + *(long *)(((sbyte *)(self)))); 
    }

    /// <summary>
    /// Same calculation as GetAmhElement; position 0 returns the base pointer itself, and the
    /// position is not range-checked.
    /// </summary>
    internal static boost.BoostAibIterator * GetAmhElementAlt(NativeLayouts.MaxSizeProvider * self, ulong _Pos) { 
        return (boost.BoostAibIterator *)(((long)(_Pos * 16)) + *(long *)(((sbyte *)(self)))); 
    }
}
