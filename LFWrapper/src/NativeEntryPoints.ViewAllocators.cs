/*
 * Provides static helpers over raw native memory for six element kinds: float, Point2F,
 * ViewPriorityType, the ViewParameter cdz and cee records, and boost bzu elements. Each Allocate
 * method checks the count against a limit tied to the element size and asks @new for count times
 * that size in bytes. If the count is too large or @new fails, it calls agiq and returns null; the
 * matching Deallocate method hands the pointer back to delete, and the Max methods report the same
 * limits the Allocate methods test. The iterator, binder and handle helpers read or write the
 * first 8-byte word of the object they receive, treating that word as a stored pointer. The last
 * group fills static float fields with constants; the setters for qso, qsi and qsk read qsx, qsr
 * and qso, so those fields must be set first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.VisualC;

internal partial class NativeEntryPoints
{
	/// <summary>
	/// Reserves room for _Count elements at 16 bytes each. The limit 1152921504606846975 is 2^60 -
	/// 1, the largest count whose product with 16 still fits in a ulong, so the multiplication
	/// cannot wrap. For example, _Count 3 requests 48 bytes.
	/// </summary>
	internal unsafe static LFEIO.ViewPriorityType* AllocateViewPriorityArray(NativeLayouts.cfa* self, ulong _Count)
	{
		// result stays null when _Count is 0, so a zero count returns null without calling @new or
		// agiq.
		void* result = null;
		if (_Count != 0UL)
		{
			// A count above the limit skips @new and falls into the null branch below, exactly as
			// a failed request does.
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				// agiq runs for both an oversized count and a failed @new. If it returns, the
				// caller still gets null and must check for it.
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewPriorityType*)result;
	}

	internal unsafe static void DeallocateViewPriorityArray(NativeLayouts.cfa* self, LFEIO.ViewPriorityType* _Ptr, ulong _Count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// Returns self rather than _Al, so the copy keeps the receiver's allocator;
	/// SelectViewPriorityAllocator below does the opposite and returns the other one.
	/// </summary>
	internal unsafe static NativeLayouts.cez* SelectViewPriorityCopyAllocator(NativeLayouts.cez* self, NativeLayouts.cez* _Al)
	{
		return self;
	}

	/// <summary>
	/// This is the same 2^60 - 1 limit the 16-byte allocate methods check, so a caller that sizes
	/// requests against this value never reaches the oversized branch.
	/// </summary>
	internal unsafe static ulong MaxViewParameterCountCel(NativeLayouts.cel* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// The body is empty, so tearing down a cdz range does no per-element work and releasing the
	/// storage takes only the deallocate call.
	/// </summary>
	internal unsafe static void DestroyViewParameterRangeCel(NativeLayouts.cel* self, LFEIO.ViewParameter.cdz* _First, LFEIO.ViewParameter.cdz* _Last)
	{
	}

	internal unsafe static NativeLayouts.cff* AssignViewParameterAllocator(NativeLayouts.cff* self)
	{
		return self;
	}

	/// <summary>
	/// Returns self untouched, so assigning from _Right copies no state into the allocator.
	/// </summary>
	internal unsafe static NativeLayouts.cff* AssignViewParameterAllocator(NativeLayouts.cff* self, NativeLayouts.cfe* _Right)
	{
		return self;
	}

	internal unsafe static LFEIO.ViewParameter.cdz* AllocateViewParameterArray(NativeLayouts.cff* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cdz*)result;
	}

	internal unsafe static void DeallocateViewParameterArray(NativeLayouts.cff* self, LFEIO.ViewParameter.cdz* _Ptr, ulong _Count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.cfe* SelectViewParameterBlockAllocator(NativeLayouts.cfe* self, NativeLayouts.cfe* _Al)
	{
		return self;
	}

	/// <summary>
	/// Gives the 2^60 - 1 ceiling used by AllocateViewEntryArray, so a count within it is accepted.
	/// </summary>
	internal unsafe static ulong MaxViewEntryCountCem(NativeLayouts.cem* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// The body is empty, so tearing down a cee range needs only the matching deallocate call.
	/// </summary>
	internal unsafe static void DestroyViewEntryRangeCem(NativeLayouts.cem* self, LFEIO.ViewParameter.cee* _First, LFEIO.ViewParameter.cee* _Last)
	{
	}

	internal unsafe static NativeLayouts.cfk* AssignViewEntryAllocator(NativeLayouts.cfk* self)
	{
		return self;
	}

	internal unsafe static NativeLayouts.cfk* AssignViewEntryAllocator(NativeLayouts.cfk* self, NativeLayouts.cfj* _Right)
	{
		return self;
	}

	/// <summary>
	/// Allocates cee records with the same 16-byte sizing; DeallocateViewEntryArray releases the
	/// result.
	/// </summary>
	internal unsafe static LFEIO.ViewParameter.cee* AllocateViewEntryArray(NativeLayouts.cfk* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cee*)result;
	}

	internal unsafe static void DeallocateViewEntryArray(NativeLayouts.cfk* self, LFEIO.ViewParameter.cee* _Ptr, ulong _Count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.cfj* SelectViewEntryAllocator(NativeLayouts.cfj* self, NativeLayouts.cfj* _Al)
	{
		return self;
	}

	/// <summary>
	/// Reads the array start from the first 8 bytes of self and steps pos elements of 16 bytes. For
	/// a start of 4096 and pos 3, the result is 4144. pos is not compared with any size, so it must
	/// lie inside the array.
	/// </summary>
	internal unsafe static boost.bzu* ElementAtOffset(LFEIO.ViewParameter.ceg* self, ulong pos)
	{
		return (boost.bzu*)((long)(pos * 16UL) + *(long*)self);
	}

	/// <summary>
	/// Performs the same computation as ElementAtOffset on a cen object whose first word holds the
	/// array start.
	/// </summary>
	internal unsafe static boost.bzu* ElementAtPosition(NativeLayouts.cen* self, ulong _Pos)
	{
		return (boost.bzu*)((long)(_Pos * 16UL) + *(long*)self);
	}

	internal unsafe static NativeLayouts.cfx* CopyBoostAllocator(NativeLayouts.cfx* self)
	{
		return self;
	}

	/// <summary>
	/// Returns other and ignores self, so the result is always the second allocator.
	/// </summary>
	internal unsafe static NativeLayouts.cfz* SelectBoostAllocator(NativeLayouts.LayoutBlock93Size24* self, NativeLayouts.cfz* other)
	{
		return other;
	}

	/// <summary>
	/// Releases boost elements obtained from AllocateBoostArray or its variants.
	/// </summary>
	internal unsafe static void DeallocateBoostElements(NativeLayouts.cfz* self, boost.bzu* _Ptr, ulong _Count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// Stores _Parg as the iterator's only 8-byte word; GetFloatIteratorTarget reads it back, and
	/// _Pvector is not recorded.
	/// </summary>
	internal unsafe static NativeLayouts.cdq* InitFloatIterator(NativeLayouts.cdq* self, float* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)self = (long)((ulong)_Parg);
		return self;
	}

	/// <summary>
	/// Follows the same layout as InitFloatIterator: the iterator is a single word holding the raw
	/// Point2F pointer.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock114Size8* InitPoint2FIterator(NativeLayouts.LayoutBlock114Size8* self, LFE.Point2F* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)self = (long)((ulong)_Parg);
		return self;
	}

	internal unsafe static NativeLayouts.LayoutBlock117Size8* InitViewPriorityIterator(NativeLayouts.LayoutBlock117Size8* self, LFEIO.ViewPriorityType* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)self = (long)((ulong)_Parg);
		return self;
	}

	internal unsafe static NativeLayouts.LayoutBlock115Size8* InitViewParameterIterator(NativeLayouts.LayoutBlock115Size8* self, LFEIO.ViewParameter.cdz* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)self = (long)((ulong)_Parg);
		return self;
	}

	internal unsafe static NativeLayouts.LayoutBlock116Size8* InitViewEntryIterator(NativeLayouts.LayoutBlock116Size8* self, LFEIO.ViewParameter.cee* _Parg, NativeLayouts._Container_base0* _Pvector)
	{
		*(long*)self = (long)((ulong)_Parg);
		return self;
	}

	/// <summary>
	/// Returns other, unlike the one-argument AssignFloatAllocator, which returns self.
	/// </summary>
	internal unsafe static NativeLayouts.cep* SelectFloatAllocator(NativeLayouts.cep* self, NativeLayouts.cep* other)
	{
		return other;
	}

	internal unsafe static NativeLayouts.cep* AssignFloatAllocator(NativeLayouts.cep* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.cep* AssignFloatAllocator(NativeLayouts.cep* self, NativeLayouts.cep* source)
	{
		return self;
	}

	internal unsafe static void DeallocateFloatArray(NativeLayouts.cep* self, float* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// This float variant uses 4 bytes per element. The limit 4611686018427387903 is 2^62 - 1, the
	/// largest count for which _Count * 4 fits in a ulong; for example, 10 floats request 40 bytes.
	/// </summary>
	internal unsafe static float* AllocateFloatArray(NativeLayouts.cep* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 4611686018427387903UL)
			{
				result = NativeEntryPoints.@new(_Count * 4UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (float*)result;
	}

	/// <summary>
	/// Matches the float limit that AllocateFloatArray checks.
	/// </summary>
	internal unsafe static ulong MaxFloatCount(NativeLayouts.ceq* self)
	{
		return 4611686018427387903UL;
	}

	internal unsafe static NativeLayouts.ceu* SelectPoint2FAllocator(NativeLayouts.ceu* self, NativeLayouts.ceu* other)
	{
		return other;
	}

	internal unsafe static NativeLayouts.ceu* AssignPoint2FAllocator(NativeLayouts.ceu* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.ceu* AssignPoint2FAllocator(NativeLayouts.ceu* self, NativeLayouts.ceu* source)
	{
		return self;
	}

	internal unsafe static void DeallocatePoint2FArray(NativeLayouts.ceu* self, LFE.Point2F* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// This Point2F variant uses 8 bytes per element. 2305843009213693951 is 2^61 - 1, which keeps
	/// _Count * 8 inside a ulong; for example, 5 points request 40 bytes.
	/// </summary>
	internal unsafe static LFE.Point2F* AllocatePoint2FArray(NativeLayouts.ceu* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 2305843009213693951UL)
			{
				result = NativeEntryPoints.@new(_Count * 8UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFE.Point2F*)result;
	}

	internal unsafe static ulong MaxPoint2FCount(NativeLayouts.cev* self)
	{
		return 2305843009213693951UL;
	}

	/// <summary>
	/// Returns other, whereas SelectViewPriorityCopyAllocator on the same type returns self.
	/// </summary>
	internal unsafe static NativeLayouts.cez* SelectViewPriorityAllocator(NativeLayouts.cez* self, NativeLayouts.cez* other)
	{
		return other;
	}

	internal unsafe static NativeLayouts.cez* AssignViewPriorityAllocator(NativeLayouts.cez* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.cez* AssignViewPriorityAllocator(NativeLayouts.cez* self, NativeLayouts.cez* source)
	{
		return self;
	}

	internal unsafe static void DeallocateViewPriorityBlocks(NativeLayouts.cez* self, LFEIO.ViewPriorityType* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// Works the same as AllocateViewPriorityArray but is reached through the cez allocator;
	/// DeallocateViewPriorityBlocks releases what it returns.
	/// </summary>
	internal unsafe static LFEIO.ViewPriorityType* AllocateViewPriorityBlocks(NativeLayouts.cez* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewPriorityType*)result;
	}

	internal unsafe static ulong MaxViewPriorityCount(NativeLayouts.cfa* self)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static NativeLayouts.cfe* SelectViewParameterBlockAllocatorAlt(NativeLayouts.cfe* self, NativeLayouts.cfe* other)
	{
		return other;
	}

	internal unsafe static NativeLayouts.cfe* AssignViewParameterBlockAllocator(NativeLayouts.cfe* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.cfe* AssignViewParameterBlockAllocator(NativeLayouts.cfe* self, NativeLayouts.cfe* source)
	{
		return self;
	}

	internal unsafe static void DeallocateViewParameterBlocks(NativeLayouts.cfe* self, LFEIO.ViewParameter.cdz* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// Works the same as AllocateViewParameterArray but is reached through the cfe allocator, so
	/// DeallocateViewParameterBlocks pairs with it.
	/// </summary>
	internal unsafe static LFEIO.ViewParameter.cdz* AllocateViewParameterBlocks(NativeLayouts.cfe* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cdz*)result;
	}

	internal unsafe static ulong MaxViewParameterBlockCount(NativeLayouts.cff* self)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static NativeLayouts.cfj* SelectViewEntryBlockAllocator(NativeLayouts.cfj* self, NativeLayouts.cfj* other)
	{
		return other;
	}

	internal unsafe static NativeLayouts.cfj* AssignViewEntryBlockAllocator(NativeLayouts.cfj* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.cfj* AssignViewEntryBlockAllocator(NativeLayouts.cfj* self, NativeLayouts.cfj* source)
	{
		return self;
	}

	internal unsafe static void DeallocateViewEntryBlocks(NativeLayouts.cfj* self, LFEIO.ViewParameter.cee* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	/// <summary>
	/// Uses the cfj route for 16-byte cee records; DeallocateViewEntryBlocks pairs with it.
	/// </summary>
	internal unsafe static LFEIO.ViewParameter.cee* AllocateViewEntryBlocks(NativeLayouts.cfj* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cee*)result;
	}

	internal unsafe static ulong MaxViewEntryBlockCount(NativeLayouts.cfk* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// Performs the same offset calculation as ElementAtPosition: the first word of self plus _Pos
	/// * 16 bytes.
	/// </summary>
	internal unsafe static boost.bzu* ElementAtIndex(NativeLayouts.cen* self, ulong _Pos)
	{
		return (boost.bzu*)((long)(_Pos * 16UL) + *(long*)self);
	}

	internal unsafe static void DeallocateBoostBlocks(NativeLayouts.cfx* self, boost.bzu* _Ptr, ulong count)
	{
		NativeEntryPoints.delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.cfz* AssignBoostAllocator(NativeLayouts.cfz* self)
	{
		return self;
	}

	/// <summary>
	/// The Of and OfInstance variants return the same limits as the allocate methods for their
	/// element size: 2^62 - 1 for floats, 2^61 - 1 for Point2F and 2^60 - 1 for the 16-byte kinds.
	/// </summary>
	internal unsafe static ulong MaxFloatCountOf(NativeLayouts.cep* _Al)
	{
		return 4611686018427387903UL;
	}

	internal unsafe static ulong MaxPoint2FCountOf(NativeLayouts.ceu* _Al)
	{
		return 2305843009213693951UL;
	}

	internal unsafe static ulong MaxViewPriorityCountOf(NativeLayouts.cez* _Al)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxViewParameterCountOf(NativeLayouts.cfe* _Al)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxViewEntryCountOf(NativeLayouts.cfj* _Al)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxElementCountOfCen(NativeLayouts.cen* self)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxFloatCountOfInstance(NativeLayouts.cep* self)
	{
		return 4611686018427387903UL;
	}

	internal unsafe static ulong MaxPoint2FCountOfInstance(NativeLayouts.ceu* self)
	{
		return 2305843009213693951UL;
	}

	internal unsafe static ulong MaxViewPriorityCountOfInstance(NativeLayouts.cez* self)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxViewParameterCountOfInstance(NativeLayouts.cfe* self)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxViewEntryCountOfInstance(NativeLayouts.cfj* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// Allocates boost bzu elements at 16 bytes each with the 2^60 - 1 guard, pairing with
	/// DeallocateBoostElements.
	/// </summary>
	internal unsafe static boost.bzu* AllocateBoostArray(NativeLayouts.cfz* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (boost.bzu*)result;
	}

	internal unsafe static ulong MaxBoostCount(NativeLayouts.cfz* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// Performs the same allocation as AllocateBoostArray through the cfx allocator;
	/// DeallocateBoostBlocks releases the result.
	/// </summary>
	internal unsafe static boost.bzu* AllocateBoostArrayAlt(NativeLayouts.cfx* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (boost.bzu*)result;
	}

	internal unsafe static ulong MaxBoostCountAlt(NativeLayouts.cfx* _Al)
	{
		return 1152921504606846975UL;
	}

	internal unsafe static ulong MaxBoostCountInstance(NativeLayouts.cfx* self)
	{
		return 1152921504606846975UL;
	}

	/// <summary>
	/// Copies f to a local, clears the first word of self, then passes self, viewed as boost.aaw,
	/// to adcw with that copy. The word is cleared first so adcw starts from zero rather than from
	/// whatever the memory held.
	/// </summary>
	internal unsafe static boost.aat* InitBoostBinder(boost.aat* self, boost._bi.cdp f, int unused)
	{
		boost._bi.cdp v = f;
		*(long*)self = 0L;
		NativeEntryPoints.adcw((boost.aaw*)self, v);
		return self;
	}

	/// <summary>
	/// Swaps the two Animation pointers through a temporary. The old left value is saved before the
	/// left slot is overwritten; without that, both slots would end up holding the right value.
	/// </summary>
	internal unsafe static void SwapAnimationPointers(BelsaTia.Animation** _Left, BelsaTia.Animation** _Right)
	{
		BelsaTia.Animation* left = (BelsaTia.Animation*)(*(long*)_Left);
		*(long*)_Left = *(long*)_Right;
		*(long*)_Right = (long)((ulong)left);
	}

	/// <summary>
	/// Float elements need no per-element teardown, so this range destroy does nothing.
	/// </summary>
	internal unsafe static void DestroyFloatRange(float* _First, float* _Last, NativeLayouts.ceq* _Al)
	{
	}

	internal unsafe static void DestroyPoint2FRange(LFE.Point2F* _First, LFE.Point2F* _Last, NativeLayouts.cev* _Al)
	{
	}

	internal unsafe static void DestroyViewParameterSpan(LFEIO.ViewParameter.cdz* _First, LFEIO.ViewParameter.cdz* _Last, NativeLayouts.cff* _Al)
	{
	}

	internal unsafe static void DestroyViewEntrySpan(LFEIO.ViewParameter.cee* _First, LFEIO.ViewParameter.cee* _Last, NativeLayouts.cfk* _Al)
	{
	}

	/// <summary>
	/// Builds a nonscalar tag so the call binds to the adcs overload that takes it, and passes null
	/// in the fourth argument.
	/// </summary>
	internal unsafe static void DestroyBoostRange(boost.bzu* _First, ulong _Count, NativeLayouts.cfz* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		NativeEntryPoints.adcs(_First, _Count, _Al, null, tag);
	}

	/// <summary>
	/// The Tagged allocators take no allocator object; typeHint only fixes the returned pointer
	/// type. Limits and sizes match the untagged forms, so 10 floats again request 40 bytes.
	/// </summary>
	internal unsafe static float* AllocateFloatArrayTagged(ulong _Count, float* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 4611686018427387903UL)
			{
				result = NativeEntryPoints.@new(_Count * 4UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (float*)result;
	}

	internal unsafe static LFE.Point2F* AllocatePoint2FArrayTagged(ulong _Count, LFE.Point2F* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 2305843009213693951UL)
			{
				result = NativeEntryPoints.@new(_Count * 8UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFE.Point2F*)result;
	}

	internal unsafe static LFEIO.ViewPriorityType* AllocateViewPriorityArrayTagged(ulong _Count, LFEIO.ViewPriorityType* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewPriorityType*)result;
	}

	internal unsafe static LFEIO.ViewParameter.cdz* AllocateViewParameterArrayTagged(ulong _Count, LFEIO.ViewParameter.cdz* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cdz*)result;
	}

	internal unsafe static LFEIO.ViewParameter.cee* AllocateViewEntryArrayTagged(ulong _Count, LFEIO.ViewParameter.cee* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (LFEIO.ViewParameter.cee*)result;
	}

	/// <summary>
	/// Swaps two FxContainerData pointers with the same save-then-overwrite order as
	/// SwapAnimationPointers.
	/// </summary>
	internal unsafe static void SwapFxContainerPointers(LFE.FxContainerData** _Left, LFE.FxContainerData** _Right)
	{
		LFE.FxContainerData* left = (LFE.FxContainerData*)(*(long*)_Left);
		*(long*)_Left = *(long*)_Right;
		*(long*)_Right = (long)((ulong)left);
	}

	internal unsafe static boost.bzu* AllocateBoostArrayTagged(ulong _Count, boost.bzu* typeHint)
	{
		void* result = null;
		if (_Count != 0UL)
		{
			if (_Count <= 1152921504606846975UL)
			{
				result = NativeEntryPoints.@new(_Count * 16UL);
			}
			if (result == null)
			{
				NativeEntryPoints.agiq();
				return null;
			}
		}
		return (boost.bzu*)result;
	}

	/// <summary>
	/// Returns the Animation pointer stored in the first word of the bay object without checking
	/// it, so a zero word yields null.
	/// </summary>
	internal unsafe static BelsaTia.Animation* GetAnimationFromBay(boost.bay* self)
	{
		return (BelsaTia.Animation*)(*(long*)self);
	}

	internal static void PlaceholderInitA()
	{
	}

	/// <summary>
	/// Works like InitBoostBinder, but on an aaw directly and without the local copy of f; the
	/// first word is still cleared before adcw runs.
	/// </summary>
	internal unsafe static boost.aaw* InitBoostBinderAux(boost.aaw* self, boost._bi.cdp f, int unused)
	{
		*(long*)self = 0L;
		NativeEntryPoints.adcw(self, f);
		return self;
	}

	internal unsafe static BelsaTia.Animation** ReturnAnimationPointerRef(BelsaTia.Animation** _Arg)
	{
		return _Arg;
	}

	internal static void PlaceholderInitB()
	{
	}

	/// <summary>
	/// Only the tag's type matters. Floats get the scalar tag, which matches the parameter of
	/// DestroyFloatRangeTagged; every other element kind in this group gets the nonscalar tag.
	/// </summary>
	internal unsafe static NativeLayouts._Scalar_ptr_iterator_tag FloatIteratorTag(float* first, float* last)
	{
		NativeLayouts._Scalar_ptr_iterator_tag result = default(NativeLayouts._Scalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static void DestroyFloatRangeTagged(float* _First, float* _Last, NativeLayouts.ceq* _Al, NativeLayouts._Scalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag Point2FIteratorTag(LFE.Point2F* first, LFE.Point2F* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static void DestroyPoint2FRangeTagged(LFE.Point2F* _First, LFE.Point2F* _Last, NativeLayouts.cev* _Al, NativeLayouts._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewPriorityIteratorTag(LFEIO.ViewPriorityType* first, LFEIO.ViewPriorityType* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewParameterIteratorTag(LFEIO.ViewParameter.cdz* first, LFEIO.ViewParameter.cdz* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static void DestroyViewParameterSpanTagged(LFEIO.ViewParameter.cdz* _First, LFEIO.ViewParameter.cdz* _Last, NativeLayouts.cff* _Al, NativeLayouts._Nonscalar_ptr_iterator_tag tag)
	{
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewEntryIteratorTag(LFEIO.ViewParameter.cee* first, LFEIO.ViewParameter.cee* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static void DestroyViewEntrySpanTagged(LFEIO.ViewParameter.cee* _First, LFEIO.ViewParameter.cee* _Last, NativeLayouts.cfk* _Al, NativeLayouts._Nonscalar_ptr_iterator_tag tag)
	{
	}

	/// <summary>
	/// Returns null whatever pointer is passed in.
	/// </summary>
	internal unsafe static boost.bzu* NullBoostPointer(boost.bzu* pointer)
	{
		return null;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag BoostIteratorTag(boost.bzu* first, boost.bzu* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static LFE.FxContainerData** ReturnFxContainerPointerRef(LFE.FxContainerData** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards _First, _Last and _Dest to adfp with null and a nonscalar tag, and returns adfp's
	/// result; CopyBoostRangeAlt makes the identical call.
	/// </summary>
	internal unsafe static boost.bzu* CopyBoostRange(boost.bzu* _First, boost.bzu* _Last, boost.bzu* _Dest, NativeLayouts.cfz* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adfp(_First, _Last, _Dest, _Al, null, tag);
	}

	internal unsafe static boost.detail.sp_any_pointer* AssignSpAnyPointerFromBet(boost.detail.sp_any_pointer* self, boost.bet* source)
	{
		return self;
	}

	internal unsafe static boost.detail.sp_any_pointer* AssignSpAnyPointerFromDeleter(boost.detail.sp_any_pointer* self, LFWrapper.FilesystemDataDeleter* source)
	{
		return self;
	}

	internal unsafe static float* ReturnFloatPointer(float* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Writes _Src into *_Dest and returns _Dest so the caller can keep using the slot.
	/// </summary>
	internal unsafe static float** AssignFloatPointer(float** _Dest, float* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	internal unsafe static LFE.Point2F* ReturnPoint2FPointer(LFE.Point2F* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Copies through adff with a nonscalar tag; unlike the boost copy, no null argument is passed.
	/// </summary>
	internal unsafe static LFE.Point2F* CopyPoint2FRange(LFE.Point2F* _First, LFE.Point2F* _Last, LFE.Point2F* _Dest, NativeLayouts.cev* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adff(_First, _Last, _Dest, _Al, tag);
	}

	internal unsafe static LFE.Point2F** AssignPoint2FPointer(LFE.Point2F** _Dest, LFE.Point2F* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	internal unsafe static LFEIO.ViewPriorityType* ReturnViewPriorityPointer(LFEIO.ViewPriorityType* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Routes the copy to adfg, with the nonscalar tag matching ViewPriorityIteratorTag.
	/// </summary>
	internal unsafe static LFEIO.ViewPriorityType* CopyViewPriorityRange(LFEIO.ViewPriorityType* _First, LFEIO.ViewPriorityType* _Last, LFEIO.ViewPriorityType* _Dest, NativeLayouts.cfa* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adfg(_First, _Last, _Dest, _Al, tag);
	}

	internal unsafe static LFEIO.ViewPriorityType** AssignViewPriorityPointer(LFEIO.ViewPriorityType** _Dest, LFEIO.ViewPriorityType* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	internal unsafe static LFEIO.ViewParameter.cdz* ReturnViewParameterPointer(LFEIO.ViewParameter.cdz* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Routes the copy to adfh for cdz records, following the same pattern as the other copy
	/// helpers.
	/// </summary>
	internal unsafe static LFEIO.ViewParameter.cdz* CopyViewParameterRange(LFEIO.ViewParameter.cdz* _First, LFEIO.ViewParameter.cdz* _Last, LFEIO.ViewParameter.cdz* _Dest, NativeLayouts.cff* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adfh(_First, _Last, _Dest, _Al, tag);
	}

	internal unsafe static LFEIO.ViewParameter.cdz** AssignViewParameterPointer(LFEIO.ViewParameter.cdz** _Dest, LFEIO.ViewParameter.cdz* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	internal unsafe static LFEIO.ViewParameter.cee* ReturnViewEntryPointer(LFEIO.ViewParameter.cee* _Src)
	{
		return _Src;
	}

	/// <summary>
	/// Routes the copy to adfi for cee records.
	/// </summary>
	internal unsafe static LFEIO.ViewParameter.cee* CopyViewEntryRange(LFEIO.ViewParameter.cee* _First, LFEIO.ViewParameter.cee* _Last, LFEIO.ViewParameter.cee* _Dest, NativeLayouts.cfk* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adfi(_First, _Last, _Dest, _Al, tag);
	}

	internal unsafe static LFEIO.ViewParameter.cee** AssignViewEntryPointer(LFEIO.ViewParameter.cee** _Dest, LFEIO.ViewParameter.cee* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	internal unsafe static boost.detail.sp_any_pointer* AssignSpAnyFromBoost(boost.detail.sp_any_pointer* self, boost.bzu* source)
	{
		return self;
	}

	internal unsafe static boost.detail.sp_any_pointer* AssignSpAnyFromFxContainer(boost.detail.sp_any_pointer* self, LFE.FxContainerData* source)
	{
		return self;
	}

	internal unsafe static void DestroyPoint2F(NativeLayouts.cev* self, LFE.Point2F* _Ptr)
	{
	}

	internal unsafe static void DestroyViewParameter(NativeLayouts.cff* self, LFEIO.ViewParameter.cdz* _Ptr)
	{
	}

	internal unsafe static void DestroyViewEntry(NativeLayouts.cfk* self, LFEIO.ViewParameter.cee* _Ptr)
	{
	}

	internal unsafe static boost.bzu* ReturnBoostPointer(boost.bzu* _Src)
	{
		return _Src;
	}

	internal unsafe static boost.bzu* CopyBoostRangeAlt(boost.bzu* _First, boost.bzu* _Last, boost.bzu* _Dest, NativeLayouts.cfz* _Al)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return NativeEntryPoints.adfp(_First, _Last, _Dest, _Al, null, tag);
	}

	internal unsafe static boost.bzu** AssignBoostPointer(boost.bzu** _Dest, boost.bzu* _Src)
	{
		*(long*)_Dest = (long)((ulong)_Src);
		return _Dest;
	}

	/// <summary>
	/// Reads back the pointer that InitFloatIterator stored in the iterator's single word.
	/// </summary>
	internal unsafe static float* GetFloatIteratorTarget(NativeLayouts.cdq* self)
	{
		return (float*)(*(long*)self);
	}

	internal unsafe static LFE.Point2F* GetPoint2FIteratorTarget(NativeLayouts.LayoutBlock114Size8* self)
	{
		return (LFE.Point2F*)(*(long*)self);
	}

	internal unsafe static LFEIO.ViewPriorityType* GetViewPriorityIteratorTarget(NativeLayouts.LayoutBlock117Size8* self)
	{
		return (LFEIO.ViewPriorityType*)(*(long*)self);
	}

	internal unsafe static LFEIO.ViewParameter.cdz* GetViewParameterIteratorTarget(NativeLayouts.LayoutBlock115Size8* self)
	{
		return (LFEIO.ViewParameter.cdz*)(*(long*)self);
	}

	internal unsafe static LFEIO.ViewParameter.cee* GetViewEntryIteratorTarget(NativeLayouts.LayoutBlock116Size8* self)
	{
		return (LFEIO.ViewParameter.cee*)(*(long*)self);
	}

	/// <summary>
	/// Returns null whatever type_info is supplied.
	/// </summary>
	internal unsafe static void* GetTypeAsVoid(boost.detail.cgg* self, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetVoidTarget(boost.detail.cgg* self)
	{
		return null;
	}

	internal unsafe static void* GetTypeAsVoidAlt(boost.detail.cgh* self, type_info* type)
	{
		return null;
	}

	internal unsafe static void* GetVoidTargetAlt(boost.detail.cgh* self)
	{
		return null;
	}

	/// <summary>
	/// Both overloads forward the same three arguments to adfb. The tag parameter only decides
	/// which overload a caller binds to.
	/// </summary>
	internal unsafe static void DispatchFunctorOperation(boost.detail.function.function_buffer* in_buffer, boost.detail.function.function_buffer* out_buffer, boost.detail.function.functor_manager_operation_type op, boost.detail.function.function_obj_tag tag)
	{
		NativeEntryPoints.adfb(in_buffer, out_buffer, op);
	}

	internal unsafe static void DispatchFunctorOperation(boost.detail.function.function_buffer* in_buffer, boost.detail.function.function_buffer* out_buffer, boost.detail.function.functor_manager_operation_type op, boost.mpl.ds tag)
	{
		NativeEntryPoints.adfb(in_buffer, out_buffer, op);
	}

	internal unsafe static NativeLayouts._Scalar_ptr_iterator_tag FloatIteratorTagAlt(float* first, float* last)
	{
		NativeLayouts._Scalar_ptr_iterator_tag result = default(NativeLayouts._Scalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag Point2FIteratorTagAlt(LFE.Point2F* first, LFE.Point2F* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewPriorityIteratorTagAlt(LFEIO.ViewPriorityType* first, LFEIO.ViewPriorityType* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewParameterIteratorTagAlt(LFEIO.ViewParameter.cdz* first, LFEIO.ViewParameter.cdz* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	internal unsafe static NativeLayouts._Nonscalar_ptr_iterator_tag ViewEntryIteratorTagAlt(LFEIO.ViewParameter.cee* first, LFEIO.ViewParameter.cee* last)
	{
		NativeLayouts._Nonscalar_ptr_iterator_tag result = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// A null x is skipped; otherwise adfr receives the container together with 1U.
	/// </summary>
	internal unsafe static void ReleaseFxContainer(LFE.FxContainerData* x)
	{
		LFE.FxContainerData* value = x;
		if (value != null)
		{
			NativeEntryPoints.adfr(value, 1U);
		}
	}

	internal unsafe static void DestroyPoint2FAlt(NativeLayouts.ceu* _Al, LFE.Point2F* _Ptr)
	{
	}

	internal unsafe static void DestroyViewParameterAlt(NativeLayouts.cfe* _Al, LFEIO.ViewParameter.cdz* _Ptr)
	{
	}

	internal unsafe static void DestroyViewEntryAlt(NativeLayouts.cfj* _Al, LFEIO.ViewParameter.cee* _Ptr)
	{
	}

	/// <summary>
	/// Stores only the path pointer and does not copy the path, so the FilePath must stay alive as
	/// long as self is used.
	/// </summary>
	internal unsafe static boost._bi.cgj* BindFilesystemPath(boost._bi.cgj* self, boost.filesystem.FilePath* path)
	{
		*(long*)self = (long)((ulong)path);
		return self;
	}

	internal unsafe static boost._bi.cgk* BindFilesystemPathAlt(boost._bi.cgk* self, boost.filesystem.FilePath* path)
	{
		*(long*)self = (long)((ulong)path);
		return self;
	}

	internal unsafe static void DestroyPoint2FPtr(NativeLayouts.ceu* self, LFE.Point2F* _Ptr)
	{
	}

	internal unsafe static void DestroyViewParameterPtr(NativeLayouts.cfe* self, LFEIO.ViewParameter.cdz* _Ptr)
	{
	}

	internal unsafe static void DestroyViewEntryPtr(NativeLayouts.cfj* self, LFEIO.ViewParameter.cee* _Ptr)
	{
	}

	internal unsafe static boost._bi.cdp* ReturnBinderPointer(boost._bi.cdp* v)
	{
		return v;
	}

	internal unsafe static LFE.Point2F* ReturnPoint2FArg(LFE.Point2F* _Arg)
	{
		return _Arg;
	}

	internal unsafe static LFEIO.ViewPriorityType* ReturnViewPriorityArg(LFEIO.ViewPriorityType* _Arg)
	{
		return _Arg;
	}

	internal unsafe static LFEIO.ViewParameter.cdz* ReturnViewParameterArg(LFEIO.ViewParameter.cdz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static LFEIO.ViewParameter.cee* ReturnViewEntryArg(LFEIO.ViewParameter.cee* _Arg)
	{
		return _Arg;
	}

	internal unsafe static boost.bzu* ReturnBoostArg(boost.bzu* _Arg)
	{
		return _Arg;
	}

	internal unsafe static boost._bi.cdp* ReturnBinderPointerAlt(boost._bi.cdp* v, int unused)
	{
		return v;
	}

	/// <summary>
	/// Writes v into the first word of self; GetBinderPointer reads that same word back.
	/// </summary>
	internal unsafe static boost.detail.cgn* AssignBinderPointer(boost.detail.cgn* self, boost._bi.cdp* v)
	{
		*(long*)self = (long)((ulong)v);
		return self;
	}

	internal unsafe static boost._bi.cdp* GetBinderPointer(boost.detail.cgn* self)
	{
		return (boost._bi.cdp*)(*(long*)self);
	}

	/// <summary>
	/// Forwards to the four-argument abqo with 0 and ulong.MaxValue. AppendString makes the same
	/// call, so the two produce the same result.
	/// </summary>
	internal unsafe static NativeLayouts.StdString* abqo(NativeLayouts.StdString* self, NativeLayouts.StdString* _Right)
	{
		return NativeEntryPoints.abqo(self, _Right, 0UL, ulong.MaxValue);
	}

	internal unsafe static NativeLayouts.StdString* AppendString(NativeLayouts.StdString* self, NativeLayouts.StdString* _Right)
	{
		return NativeEntryPoints.abqo(self, _Right, 0UL, ulong.MaxValue);
	}

	/// <summary>
	/// Routes to the three-argument abqo overload with a count of 1UL and _Ch.
	/// </summary>
	internal unsafe static NativeLayouts.StdString* AppendChar(NativeLayouts.StdString* self, [MarshalAs(UnmanagedType.U2)] char _Ch)
	{
		return NativeEntryPoints.abqo(self, 1UL, _Ch);
	}

	/// <summary>
	/// Stores a result of agii in the static field qrw; SetQtkValue does the same for qtk, and
	/// SetQtbValue uses agij for qtb.
	/// </summary>
	internal unsafe static void SetQrwValue()
	{
		NativeEntryPoints.qrw = NativeEntryPoints.agii();
	}

	internal unsafe static void SetQtkValue()
	{
		NativeEntryPoints.qtk = NativeEntryPoints.agii();
	}

	internal unsafe static void SetQtbValue()
	{
		NativeEntryPoints.qtb = NativeEntryPoints.agij();
	}

	internal static void SetHalfSqrt32()
	{
		// Math.Sqrt(3.0) is about 1.7320508; halving it gives about 0.8660254, which is stored as
		// a float.
		NativeEntryPoints.qsq = (float)Math.Sqrt(3.0) * 0.5f;
	}

	internal static void SetTwoOverSqrt32()
	{
		// The square root is rounded to float before the division, so qss is 2 divided by that
		// float value (about 1.1547005), rounded to float again.
		NativeEntryPoints.qss = (float)(2.0 / (double)(float)Math.Sqrt(3.0));
	}

	internal static void SetQuarterSqrt32()
	{
		// The result is about 0.4330127, half of qsq's value.
		NativeEntryPoints.qsv = (float)Math.Sqrt(3.0) * 0.25f;
	}

	internal static void SetInverseSqrt3()
	{
		// Rounds the same way as SetTwoOverSqrt32, giving about 0.5773503.
		NativeEntryPoints.qsw = (float)(1.0 / (double)(float)Math.Sqrt(3.0));
	}

	internal static void SetSqrt22()
	{
		// The result is about 1.4142135.
		NativeEntryPoints.qsn = (float)Math.Sqrt(2.0);
	}

	internal static void SetSqrt32()
	{
		NativeEntryPoints.qsm = (float)Math.Sqrt(3.0);
	}

	internal static void SetInverseSqrt2()
	{
		// Rounds sqrt 2 to float before the division, giving about 0.7071068.
		NativeEntryPoints.qsu = (float)(1.0 / (double)(float)Math.Sqrt(2.0));
	}

	internal static void SetInverseQsx()
	{
		// Reads qsx, so qsx must hold its value before this runs. A qsx of 0 gives an infinity,
		// because the division is floating point and raises no exception.
		NativeEntryPoints.qso = (float)(1.0 / (double)NativeEntryPoints.qsx);
	}

	internal static void SetQsxOverQsr()
	{
		// Needs qsx and qsr set beforehand. A qsr of 0 gives an infinity, or NaN when qsx is also
		// 0, rather than an exception.
		NativeEntryPoints.qsi = (float)((double)NativeEntryPoints.qsx / (double)NativeEntryPoints.qsr);
	}

	internal static void SetQsrTimesQso()
	{
		// Reads qso, so SetInverseQsx must run first for qsk to equal qsr divided by qsx.
		NativeEntryPoints.qsk = (float)((double)NativeEntryPoints.qsr * (double)NativeEntryPoints.qso);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNullPointer(boost.baz* self)
	{
		// Returns true only when the first 8-byte word of self is zero.
		return *(long*)self == 0;
	}

	internal unsafe static LFWrapper.PictureEnumerator ReadWrappedAbv(LFWrapper.NativeRecord80C* self)
	{
		// Gets the value from self through adim, passes it through FetchModelNotifier and casts it
		// through object. A result of another type makes the cast throw InvalidCastException,
		// while null passes through as null.
		return (LFWrapper.PictureEnumerator)(object)NativeEntryPoints.FetchModelNotifier(NativeEntryPoints.adim(self));
	}

	internal unsafe static LFWrapper.NGExportableFilteredPictureList ReadWrappedPictureList(LFWrapper.bml* self)
	{
		// Follows the same route as ReadWrappedAbv, but fetches through adin and casts to the
		// picture list type.
		return (LFWrapper.NGExportableFilteredPictureList)(object)NativeEntryPoints.FetchModelNotifier(NativeEntryPoints.adin(self));
	}

	internal unsafe static BelsaTia.avc* GetAvcHandle(boost.bic* self)
	{
		// Returns the avc pointer held in the first word of self without any check.
		return (BelsaTia.avc*)(*(long*)self);
	}

	internal static void PlaceholderInitC()
	{
	}

	internal static void PlaceholderInitD()
	{
	}

	internal static void PlaceholderInitE()
	{
	}

	internal static void PlaceholderInitF()
	{
	}

	internal static void PlaceholderInitG()
	{
	}

	internal static void SetHalfSqrt3Alt2()
	{
		// Gives qwd the same value as qsq, about 0.8660254, computed the same way.
		NativeEntryPoints.qwd = (float)Math.Sqrt(3.0) * 0.5f;
	}

	internal static void SetTwoOverSqrt3Alt2()
	{
		// Gives qwb the same value as qss, using the same double rounding through float.
		NativeEntryPoints.qwb = (float)(2.0 / (double)(float)Math.Sqrt(3.0));
	}
}
