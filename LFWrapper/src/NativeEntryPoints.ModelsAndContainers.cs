/*
 * Static helpers work on native memory through raw pointers, and many of them treat a record as
 * one 64-bit word that holds an address. Allocate helpers check a count against a fixed bound,
 * multiply it by a per-element size and return null on a zero count or on failure. The Get*Max and
 * Get*Limit helpers report those same bounds, and the Deallocate and Free helpers hand addresses
 * to delete. For each record type, Dispose*Handle and Destroy*Handle share one teardown call, and
 * Dispose also frees the record when bit 0 of flags is set. StoreModelNotifier writes a GCHandle
 * into a slot that LoadModelNotifier and FetchModelNotifier read back, so a store must come before
 * any load.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class NativeEntryPoints
{
	/// <summary>
	/// The slot is zeroed before wrb runs, so wrb never sees leftover bits in self as an existing
	/// target.
	/// </summary>
	[SpecialName]
	internal unsafe static boost.FunctionHolder* AssignFunction(boost.FunctionHolder* self, boost.FunctionHolder* f)
	{
		*(long*)self = 0L;
		// After the slot is cleared, wrb takes over the contents of f. self is returned so calls
		// can be chained the way assignment chains.
		wrb((boost.FunctionBase*)self, (boost.FunctionBase*)f);
		return self;
	}

	/// <summary>
	/// Unlike AssignFunction, this method never writes to self itself. Whatever state the slot is
	/// left in comes entirely from wlt.
	/// </summary>
	internal unsafe static void ReleaseFunction(boost.FunctionBase* self)
	{
		wlt(self);
	}

	internal unsafe static void OnListingPropertyChanged(LFWrapper.NativeRecord80C* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnImagePropertyChanged(LFWrapper.ImageModel* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnFocusPropertyChanged(LFWrapper.FocusModel* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnSelectionPropertyChanged(LFWrapper.NativeRecord80B* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnZoomPropertyChanged(LFWrapper.NativeRecord80D* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnExportPropertyChanged(LFWrapper.NativeRecord80A* self, sbyte* propertyName)
	{
	}

	internal unsafe static void OnViewportPropertyChanged(LFWrapper.AchHandle* self, sbyte* propertyName)
	{
	}

	/// <summary>
	/// Both pointers are reinterpreted as ObjectStorage and passed to wkt, with self as the first
	/// argument. self is returned so the call can be used as the value of the assignment.
	/// </summary>
	[SpecialName]
	internal unsafe static json.Object* AssignObject(json.Object* self, json.Object* other)
	{
		wkt((NativeLayouts.ObjectStorage*)self, (NativeLayouts.ObjectStorage*)other);
		return self;
	}

	/// <summary>
	/// This follows the same pattern as AssignObject, but uses the array layout and wko. self is
	/// the destination, other is the source, and self is returned.
	/// </summary>
	[SpecialName]
	internal unsafe static json.Array* AssignArray(json.Array* self, json.Array* other)
	{
		wko((NativeLayouts.ArrayStorage*)self, (NativeLayouts.ArrayStorage*)other);
		return self;
	}

	/// <summary>
	/// The holder's first word is taken as the owned block's address and passed to delete. The word
	/// is not reset, so after this call the holder must not be freed or read again.
	/// </summary>
	internal unsafe static void FreeBuffer(NativeLayouts.BufferHolder* self)
	{
		delete((void*)(*(long*)self));
	}

	/// <summary>
	/// This is the shape of a scalar-deleting destructor. DestroyModelRecord always tears down the
	/// contents, and the memory is freed only when bit 0 of flags is set. The pointer is returned
	/// in both cases, so after a delete the caller must not dereference it.
	/// </summary>
	internal unsafe static void* DisposeSceneHandle(LFWrapper.NativeModelRecord* self, uint flags)
	{
		// Teardown must finish before the delete below. If the order were reversed,
		// DestroyModelRecord would run on memory that had already been released.
		DestroyModelRecord((boost.SceneBase*)self);
		// Only bit 0 is read. Other bits in flags are ignored.
		if ((flags & 1u) != 0u)
		{
			// For example, flags of 1 or 3 reach this delete, while 0 or 2 leave the block
			// allocated with only its contents torn down.
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroyWrapperRecord as the teardown.
	/// The bit-0 rule for freeing is the same.
	/// </summary>
	internal unsafe static void* DisposeImageHandle(LFWrapper.NativeWrapperRecord* self, uint flags)
	{
		DestroyWrapperRecord((boost.ImageBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroyLibraryRecord as the teardown,
	/// followed by an optional delete when bit 0 is set.
	/// </summary>
	internal unsafe static void* DisposeCameraHandle(LFWrapper.NativeLibraryRecord* self, uint flags)
	{
		DestroyLibraryRecord((boost.CameraBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroyPictureRecord as the teardown.
	/// The returned pointer must not be dereferenced once it has been freed.
	/// </summary>
	internal unsafe static void* DisposeLensHandle(LFWrapper.NativePictureRecord* self, uint flags)
	{
		DestroyPictureRecord((boost.LensBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroyOperationRecord run first and
	/// delete run only when bit 0 of flags is set.
	/// </summary>
	internal unsafe static void* DisposeSensorHandle(LFWrapper.NativeOperationRecord* self, uint flags)
	{
		DestroyOperationRecord((boost.SensorBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroySessionRecord as the teardown and
	/// the same bit-0 free rule.
	/// </summary>
	internal unsafe static void* DisposeFrameHandle(LFWrapper.NativeSessionRecord* self, uint flags)
	{
		DestroySessionRecord((boost.FrameBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// This has the same shape as DisposeSceneHandle, with DestroyRequestRecord as the teardown.
	/// Any bits other than bit 0 have no effect.
	/// </summary>
	internal unsafe static void* DisposeStreamHandle(LFWrapper.NativeRequestRecord* self, uint flags)
	{
		DestroyRequestRecord((boost.StreamBase*)self);
		if ((flags & 1u) != 0u)
		{
			delete((void*)self);
		}
		return (void*)self;
	}

	/// <summary>
	/// Like FreeBuffer, this frees the block named by the first word and leaves that word
	/// unchanged, so the holder still holds the released address.
	/// </summary>
	internal unsafe static void FreeRawBuffer(NativeLayouts.RawBuffer* self)
	{
		delete((void*)(*(long*)self));
	}

	/// <summary>
	/// This only tears down the contents and never frees self. Use it for handles whose storage is
	/// owned elsewhere, such as embedded or stack storage.
	/// </summary>
	internal unsafe static void DestroySceneHandle(LFWrapper.NativeModelRecord* self)
	{
		// This is the same teardown call that DisposeSceneHandle makes, without the delete.
		// Calling both on one handle would run the teardown twice.
		DestroyModelRecord((boost.SceneBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeImageHandle. It never frees self.
	/// </summary>
	internal unsafe static void DestroyImageHandle(LFWrapper.NativeWrapperRecord* self)
	{
		DestroyWrapperRecord((boost.ImageBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeCameraHandle. self's storage stays
	/// allocated.
	/// </summary>
	internal unsafe static void DestroyCameraHandle(LFWrapper.NativeLibraryRecord* self)
	{
		DestroyLibraryRecord((boost.CameraBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeLensHandle. self's storage stays allocated.
	/// </summary>
	internal unsafe static void DestroyLensHandle(LFWrapper.NativePictureRecord* self)
	{
		DestroyPictureRecord((boost.LensBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeSensorHandle. self's storage stays
	/// allocated.
	/// </summary>
	internal unsafe static void DestroySensorHandle(LFWrapper.NativeOperationRecord* self)
	{
		DestroyOperationRecord((boost.SensorBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeFrameHandle. self's storage stays allocated.
	/// </summary>
	internal unsafe static void DestroyFrameHandle(LFWrapper.NativeSessionRecord* self)
	{
		DestroySessionRecord((boost.FrameBase*)self);
	}

	/// <summary>
	/// This is the contents-only counterpart of DisposeStreamHandle. self's storage stays
	/// allocated.
	/// </summary>
	internal unsafe static void DestroyStreamHandle(LFWrapper.NativeRequestRecord* self)
	{
		DestroyRequestRecord((boost.StreamBase*)self);
	}

	/// <summary>
	/// The node's own address is reused as the address of its first word, so a write through the
	/// result changes the node's leading field in place.
	/// </summary>
	internal unsafe static NativeLayouts.ListNode** NodeAsPointer(NativeLayouts.ListNode* _Pnode)
	{
		return (NativeLayouts.ListNode**)_Pnode;
	}

	/// <summary>
	/// Only the node address is stored. _Plist is accepted but never read, so the anchor keeps no
	/// reference back to the list.
	/// </summary>
	internal unsafe static NativeLayouts.ListAnchor* InitListAnchor(NativeLayouts.ListAnchor* self, NativeLayouts.ListNode* _Pnode, NativeLayouts.ListHead* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// This matches InitListAnchor: the node address goes into the first word and _Plist is
	/// ignored.
	/// </summary>
	internal unsafe static NativeLayouts.ListIterator* InitListIterator(NativeLayouts.ListIterator* self, NativeLayouts.ListNode* _Pnode, NativeLayouts.ListHead* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// Only the stored word is copied, so afterward the iterator and the cursor name the same node
	/// but can each be changed without affecting the other.
	/// </summary>
	internal unsafe static NativeLayouts.NodeCursor* CopyIteratorTo(NativeLayouts.ListIterator* self, NativeLayouts.NodeCursor* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	/// <summary>
	/// For example, a cursor holding 0x2000 yields a member at 0x2010. A cursor holding zero yields
	/// 16 rather than null, so callers must know that the cursor is set before using the result.
	/// </summary>
	internal unsafe static json.Object.Member* GetMemberAddress(NativeLayouts.NodeCursor* self)
	{
		// The member sits 16 bytes past the start of the node, after the node's two leading link
		// words.
		return (json.Object.Member*)(*(long*)self + 16L);
	}

	/// <summary>
	/// The cell's first word is returned as a handle pointer with no check, so a zero word comes
	/// back as null.
	/// </summary>
	internal unsafe static LFE.FileSystemHandle* GetModelSlot(boost.ReferenceCell* self)
	{
		return (LFE.FileSystemHandle*)(*(long*)self);
	}

	internal unsafe static NativeLayouts.Allocator* GetAllocator(NativeLayouts.Allocator* self)
	{
		return self;
	}

	/// <summary>
	/// self is never read. result is returned exactly as the caller passed it.
	/// </summary>
	internal unsafe static NativeLayouts.ArrayAllocator* RebindAllocator(NativeLayouts.LayoutBlock94Size24* self, NativeLayouts.ArrayAllocator* result)
	{
		return result;
	}

	/// <summary>
	/// A stored word of exactly 1 masks to 0, so that case yields null, the same as an empty slot.
	/// </summary>
	internal unsafe static boost.detail.function.FunctionImpl* GetFunctionImpl(boost.FunctionBase* self)
	{
		// The lowest bit of the stored word is cleared before it is used as a pointer, because
		// that bit is kept separate from the address. For example, a stored 0x1001 yields 0x1000.
		return (boost.detail.function.FunctionImpl*)(*(long*)self & -2L);
	}

	/// <summary>
	/// This is the same sequence as AssignFunction without the casts: clear self's first word, pass
	/// both pointers to wrb, then return self.
	/// </summary>
	[SpecialName]
	internal unsafe static boost.FunctionBase* AssignFunctionBase(boost.FunctionBase* self, boost.FunctionBase* f)
	{
		*(long*)self = 0L;
		wrb(self, f);
		return self;
	}

	internal unsafe static NativeLayouts.ChunkAllocator* GetChunkAllocator(NativeLayouts.ChunkAllocator* self)
	{
		return self;
	}

	/// <summary>
	/// Like FreeBuffer, this frees the block named by the first word and leaves the word as it was.
	/// </summary>
	internal unsafe static void FreeNodeAllocator(NativeLayouts.NodeAllocator* self)
	{
		delete((void*)(*(long*)self));
	}

	internal unsafe static NativeLayouts.MapAllocator* RebindMapAllocator(NativeLayouts.NodeAllocator* self, NativeLayouts.MapAllocator* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.MapAllocator* AssignMapAllocator(NativeLayouts.MapAllocator* self, NativeLayouts.MapAllocator* result)
	{
		return result;
	}

	/// <summary>
	/// The word is used as-is. Unlike GetFunctionImpl, no low bit is masked off before it becomes a
	/// pointer.
	/// </summary>
	internal unsafe static boost.FunctorTarget* GetFunctorTarget(NativeLayouts.LayoutBlock130Size8* self)
	{
		return (boost.FunctorTarget*)(*(long*)self);
	}

	/// <summary>
	/// The GCHandle is stored as a raw 64-bit value, so native memory can keep a managed
	/// IModelNotifier alive and reachable. Nothing here frees the handle. Whoever clears the slot
	/// owns the GCHandle and must release it.
	/// </summary>
	internal unsafe static GcHandleHolder* StoreModelNotifier(GcHandleHolder* self, LFWrapper.IModelNotifier t)
	{
		// GCHandle.Alloc without a type argument creates a normal, strong handle, so t stays
		// reachable until the handle is freed, even if no managed reference to it remains. Store
		// only into a slot that holds no live handle, because the previous word is overwritten
		// here.
		GCHandle gCHandle = GCHandle.Alloc(t);
		// This value is the opaque handle value, not the object's address. LoadModelNotifier and
		// FetchModelNotifier turn it back into a GCHandle with the reverse conversion.
		long item = (long)((IntPtr)gCHandle).ToPointer();
		*(long*)self = item;
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static LFWrapper.IModelNotifier LoadModelNotifier(GcHandleHolder* self)
	{
		// This rebuilds the GCHandle from the stored word. The slot must hold a value written by
		// StoreModelNotifier and not yet freed, or the conversion and Target read are invalid.
		IntPtr value = new IntPtr(*(long*)self);
		// If the slot holds zero, this conversion throws rather than returning null.
		GCHandle gCHandle = (GCHandle)value;
		// Target returns object, so the cast throws InvalidCastException if the handle refers to
		// anything other than an IModelNotifier. A null target passes through as null.
		return (LFWrapper.IModelNotifier)gCHandle.Target;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasPointer(boost.PointerHolder* self)
	{
		// flag is set to -1 (all bits) for true and truncated to a byte, so any non-null stored
		// word gives true and exactly zero gives false.
		int flag;

		if (*(ulong*)self == 0uL)
		{
			flag = 0;
		}
		else
		{
			flag = -1;
		}
		return (byte)flag != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsPointerEmpty(boost.PointerHolder* self)
	{
		// This is the inverse of HasPointer. It returns true only when the stored word is zero.
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	/// <summary>
	/// Whatever buffer the slot held before is dropped without any call on it. If the caller still
	/// needs that buffer, it must take it out first, for example with ReleaseImageBuffer.
	/// </summary>
	internal unsafe static NativeLayouts.SmartPointer* SetImageBuffer(NativeLayouts.SmartPointer* self, LFE.ImageBuffer* _Ptr)
	{
		*(long*)self = (long)_Ptr;
		return self;
	}

	/// <summary>
	/// This reads the pointer without changing ownership. Unlike ReleaseImageBuffer, the holder
	/// still refers to the buffer afterward.
	/// </summary>
	internal unsafe static LFE.ImageBuffer* GetImageBuffer(NativeLayouts.SmartPointer* self)
	{
		return (LFE.ImageBuffer*)(*(long*)self);
	}

	internal unsafe static LFE.ImageBuffer* ReleaseImageBuffer(NativeLayouts.SmartPointer* self)
	{
		// The old pointer is read before the slot is zeroed. The caller takes ownership of the
		// returned buffer, and the holder no longer refers to it.
		long previous = *(long*)self;
		*(long*)self = 0L;
		return (LFE.ImageBuffer*)previous;
	}

	/// <summary>
	/// This getter and the callable, deleter, target, manager and invoker getters below read the
	/// same first 8-byte word with no check. They differ only in the pointer type they return, and
	/// a zero word gives null.
	/// </summary>
	internal unsafe static boost.FunctionPointer* GetReferenceSlot(NativeLayouts.ReferenceSlot* self)
	{
		return (boost.FunctionPointer*)(*(long*)self);
	}

	internal unsafe static boost.AnimationFrameSource* GetCallableSlot(NativeLayouts.LayoutBlock127Size8* self)
	{
		return (boost.AnimationFrameSource*)(*(long*)self);
	}

	internal unsafe static boost.DeleterRef* GetDeleterSlot(NativeLayouts.LayoutBlock126Size8* self)
	{
		return (boost.DeleterRef*)(*(long*)self);
	}

	internal unsafe static boost.TargetRef* GetTargetSlot(NativeLayouts.LayoutBlock128Size8* self)
	{
		return (boost.TargetRef*)(*(long*)self);
	}

	internal unsafe static boost.ManagerRef* GetManagerSlot(NativeLayouts.ManagerSlot* self)
	{
		return (boost.ManagerRef*)(*(long*)self);
	}

	internal unsafe static boost.InvokerRef* GetInvokerSlot(NativeLayouts.InvokerSlot* self)
	{
		return (boost.InvokerRef*)(*(long*)self);
	}

	/// <summary>
	/// Like FreeBuffer, this frees the block addressed by the first word and does not reset that
	/// word.
	/// </summary>
	internal unsafe static void FreeRawStorage(NativeLayouts.RawStorage* self)
	{
		delete((void*)(*(long*)self));
	}

	/// <summary>
	/// The base is reinterpreted as _Container_base12 for agjd. ReleaseDequeBase makes the same
	/// call for deque bases.
	/// </summary>
	internal unsafe static void ReleaseContainerBase(NativeLayouts.ContainerBase* self)
	{
		agjd((NativeLayouts._Container_base12*)self);
	}

	internal unsafe static NativeLayouts.ElementAllocator* AssignElementAllocator(NativeLayouts.ElementSource* self, NativeLayouts.ElementAllocator* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.ElementAllocator* MoveElementAllocator(NativeLayouts.ElementAllocator* self, NativeLayouts.ElementAllocator* result)
	{
		return result;
	}

	internal unsafe static json.UnknownElement* AllocateElements(NativeLayouts.ElementAllocator* self, ulong _Count)
	{
		void* memory = null;

		// A count of zero skips allocation and returns null without calling agiq. Callers must
		// treat null as the empty result here.
		if (_Count != 0uL)
		{
			// 2305843009213693951 is ulong.MaxValue / 8, so _Count * 8 cannot wrap. For example,
			// 2305843009213693951 * 8 = 18446744073709551608, which is still below
			// 18446744073709551615.
			if (_Count <= 2305843009213693951uL)
			{
				// For example, a count of 3 requests 3 * 8 = 24 bytes.
				memory = @new(_Count * 8uL);
			}
			// This branch covers both a count over the limit, which never reaches @new, and @new
			// returning null. Either way agiq runs and the method returns null.
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (json.UnknownElement*)memory;
	}

	/// <summary>
	/// _Count is not read. Only the address reaches delete, so the block is released by its address
	/// alone.
	/// </summary>
	internal unsafe static void DeallocateElements(NativeLayouts.ElementAllocator* self, json.UnknownElement* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static void DeallocateElementPointers(NativeLayouts.ElementPointerAllocator* self, json.UnknownElement** _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static void ClearObjectStorage(NativeLayouts.ObjectStorage* self)
	{
		wbo(self);
	}

	/// <summary>
	/// Like FreeBuffer, this frees the block addressed by the first word and leaves the word
	/// unchanged.
	/// </summary>
	internal unsafe static void FreeNodeChain(NativeLayouts.NodeChain* self)
	{
		delete((void*)(*(long*)self));
	}

	internal unsafe static NativeLayouts.MemberAllocator* AssignMemberAllocator(NativeLayouts.NodeChain* self, NativeLayouts.MemberAllocator* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.MemberAllocator* MoveMemberAllocator(NativeLayouts.MemberAllocator* self, NativeLayouts.MemberAllocator* result)
	{
		return result;
	}

	/// <summary>
	/// The count is ignored here. This releases node blocks from AllocateMembers by address alone.
	/// </summary>
	internal unsafe static void DeallocateMembers(NativeLayouts.MemberAllocator* self, NativeLayouts.ListNode* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static json.Object.Member* GetMemberFromIterator(NativeLayouts.ListIterator* self)
	{
		// This uses the same 16-byte offset as GetMemberAddress. Both must change together if the
		// node layout changes.
		return (json.Object.Member*)(*(long*)self + 16L);
	}

	/// <summary>
	/// This matches InitListAnchor: only the node address is stored, and _Plist is not read.
	/// </summary>
	internal unsafe static NativeLayouts.NodeCursor* InitNodeCursor(NativeLayouts.NodeCursor* self, NativeLayouts.ListNode* _Pnode, NativeLayouts.ListHead* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// This is the inverse of InitNodeCursor. It returns exactly the node address that was stored.
	/// </summary>
	internal unsafe static NativeLayouts.ListNode* GetNodeFromCursor(NativeLayouts.NodeCursor* self)
	{
		return (NativeLayouts.ListNode*)(*(long*)self);
	}

	internal unsafe static void CopyStorageRef(NativeLayouts.StorageRef* self, NativeLayouts.StorageRef* other)
	{
	}

	/// <summary>
	/// When _Pdeque is not null, only its first word is copied, so self then holds the same address
	/// that the deque's first word holds.
	/// </summary>
	internal unsafe static void InitStorageFromDeque(NativeLayouts.StorageRef* self, NativeLayouts.DequeRef* _Pdeque)
	{
		// A null deque leaves self untouched, so self keeps whatever value it already held.
		if (_Pdeque != null)
		{
			*(long*)self = *(long*)_Pdeque;
		}
	}

	internal unsafe static void InitImageBuffer(LFE.ImageBuffer* self, int width, int height, LFE.MemoryInitialization memory_initialization)
	{
		// The width is passed twice. The second width argument to wqr occupies the slot that
		// follows height, so rows are laid out exactly width units apart.
		wqr(self, width, height, width, memory_initialization);
	}

	internal unsafe static ulong GetMaxSize(NativeLayouts.MaxSizeProvider* self)
	{
		// This must match the 16-byte allocators' bound (ulong.MaxValue / 16). Otherwise a size
		// check that passes here could fail in allocation.
		return 1152921504606846975uL;
	}

	internal unsafe static NativeLayouts.ArrayAllocator* GetArrayAllocator(NativeLayouts.ArrayAllocator* self)
	{
		return self;
	}

	/// <summary>
	/// The count is not used. Only _Ptr reaches delete.
	/// </summary>
	internal unsafe static void DeallocateAllocatorElements(NativeLayouts.ArrayAllocator* self, boost.BoostAibIterator* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// This releases a block from AllocatePairs or AllocateChunks by address. The count has no
	/// effect.
	/// </summary>
	internal unsafe static void DeallocatePairs(NativeLayouts.PairAllocator* self, NativeLayouts.PairElement* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// agje runs before the block is freed. The word is then zeroed, so a second call deletes null
	/// instead of freeing the same block twice.
	/// </summary>
	internal unsafe static void ClearStringBuffer(NativeLayouts.StringBuffer* self)
	{
		agje((NativeLayouts._Container_base12*)self);
		delete((void*)(*(long*)self));
		*(long*)self = 0L;
	}

	internal unsafe static NativeLayouts.PairAllocator* AssignPairAllocator(NativeLayouts.StringBuffer* self, NativeLayouts.PairAllocator* result)
	{
		return result;
	}

	internal unsafe static void DeallocatePairPointers(NativeLayouts.PairRefAllocator* self, NativeLayouts.PairElement** _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The node's first word is returned as a Messenger pointer with no check, so zero gives null.
	/// </summary>
	internal unsafe static BelsaTia.Messenger* GetMessenger(boost.ContainerNode* self)
	{
		return (BelsaTia.Messenger*)(*(long*)self);
	}

	/// <summary>
	/// This copies the head's pointer word, not the head node, so result then refers to the same
	/// node as self.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock17Size8* CopyTreeHeadTo(NativeLayouts.TreeHead* self, NativeLayouts.LayoutBlock17Size8* result)
	{
		*(long*)result = *(long*)self;
		return result;
	}

	internal unsafe static NativeLayouts.ResultBase* AssignResultBase(NativeLayouts.TreeHead* self, NativeLayouts.ResultBase* result)
	{
		return result;
	}

	/// <summary>
	/// A single node is released by address with delete. No teardown of its contents happens here.
	/// </summary>
	internal unsafe static void DeallocateMapNode(NativeLayouts.NodeAllocator* self, NativeLayouts.LayoutBlock34Size104* _Pnode)
	{
		delete((void*)_Pnode);
	}

	internal unsafe static NativeLayouts.MapAllocator* GetMapAllocator(NativeLayouts.MapAllocator* self)
	{
		return self;
	}

	internal unsafe static NativeLayouts.MapAllocator* AttachMapRoot(NativeLayouts.MapAllocator* self, NativeLayouts.MapRoot* _Right)
	{
		return self;
	}

	internal unsafe static NativeLayouts.MapRoot* SelectMapRoot(NativeLayouts.MapRoot* self, NativeLayouts.MapRoot* _Al)
	{
		return self;
	}

	[SecuritySafeCritical]
	internal unsafe static LFWrapper.IModelNotifier FetchModelNotifier(GcHandleHolder* self)
	{
		// This is identical to LoadModelNotifier and carries the same precondition on the slot's
		// contents.
		IntPtr value = new IntPtr(*(long*)self);
		GCHandle gCHandle = (GCHandle)value;
		return (LFWrapper.IModelNotifier)gCHandle.Target;
	}

	/// <summary>
	/// IsHandleEmpty and each Is*Empty check through IsMapEmpty, and again from IsBoxEmpty through
	/// IsFlagEmpty, apply the same test as IsPointerEmpty. Each returns true only when the first
	/// 64-bit word is zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsHandleEmpty(boost.HandleEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsNodeEmpty(boost.NodeEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTaskEmpty(boost.TaskEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsListEmpty(boost.ListEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQueueEmpty(boost.QueueEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsStackEmpty(boost.StackEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsSetEmpty(boost.SetEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsMapEmpty(boost.MapEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	/// <summary>
	/// This is the same read as GetImageBuffer. The holder keeps its pointer and ownership does not
	/// change.
	/// </summary>
	internal unsafe static LFE.ImageBuffer* PeekImageBuffer(NativeLayouts.SmartPointer* self)
	{
		return (LFE.ImageBuffer*)(*(long*)self);
	}

	/// <summary>
	/// This makes the same agjd call as ReleaseContainerBase, with the deque reinterpreted as
	/// _Container_base12.
	/// </summary>
	internal unsafe static void ReleaseDequeBase(NativeLayouts.DequeRef* self)
	{
		agjd((NativeLayouts._Container_base12*)self);
	}

	internal unsafe static ulong GetArrayMaxSize(NativeLayouts.ArrayStorage* self)
	{
		// This equals the 8-byte allocators' bound (ulong.MaxValue / 8), for the same reason.
		return 2305843009213693951uL;
	}

	internal unsafe static void DeallocateElementBlock(NativeLayouts.ElementBlockAllocator* self, json.UnknownElement* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// This uses the same 8-byte bound and null-on-failure path as AllocateElements.
	/// GetElementBlockMax and GetElementBlockLimit report this bound.
	/// </summary>
	internal unsafe static json.UnknownElement* AllocateElementBlock(NativeLayouts.ElementBlockAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 2305843009213693951uL)
			{
				// For example, a count of 10 requests 80 bytes, and a count of 2305843009213693952
				// skips this call and reaches agiq.
				memory = @new(_Count * 8uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (json.UnknownElement*)memory;
	}

	internal unsafe static void ReleaseElementSource(NativeLayouts.ElementSource* self)
	{
		// This has the same order and reset as ClearStringBuffer.
		agje((NativeLayouts._Container_base12*)self);
		delete((void*)(*(long*)self));
		*(long*)self = 0L;
	}

	internal unsafe static NativeLayouts.ElementAllocator* ResetElementAllocator(NativeLayouts.ElementAllocator* self)
	{
		return self;
	}

	internal unsafe static NativeLayouts.ElementAllocator* AssignElementAllocatorFrom(NativeLayouts.ElementAllocator* self, NativeLayouts.ElementBlockAllocator* _Right)
	{
		return self;
	}

	internal unsafe static NativeLayouts.ElementBlockAllocator* RebindElementAllocator(NativeLayouts.ElementBlockAllocator* self, NativeLayouts.ElementBlockAllocator* _Al)
	{
		return self;
	}

	/// <summary>
	/// Element pointers take 8 bytes each, so a count of 4 requests 32 bytes.
	/// DeallocateElementPointers releases the result.
	/// </summary>
	internal unsafe static json.UnknownElement** AllocateElementPointers(NativeLayouts.ElementPointerAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 2305843009213693951uL)
			{
				// The bound check above guarantees that this product is at most
				// 18446744073709551608.
				memory = @new(_Count * 8uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (json.UnknownElement**)memory;
	}

	/// <summary>
	/// The count is not read. The pointer array is released by address alone.
	/// </summary>
	internal unsafe static void DeallocateElementArray(NativeLayouts.ElementArrayAllocator* self, json.UnknownElement** _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static void DeallocateNodeChain(NativeLayouts.NodeChain* self, NativeLayouts.ListNode* _Pnode)
	{
		// A single list node is released by address. Its member is not torn down here.
		delete((void*)_Pnode);
	}

	internal unsafe static NativeLayouts.MemberAllocator* ResetMemberAllocator(NativeLayouts.MemberAllocator* self)
	{
		return self;
	}

	internal unsafe static NativeLayouts.MemberAllocator* AssignMemberAllocatorFrom(NativeLayouts.MemberAllocator* self, NativeLayouts.MemberNodeAllocator* _Right)
	{
		return self;
	}

	internal unsafe static void DeallocateMemberNodeList(NativeLayouts.MemberNodeAllocator* self, NativeLayouts.ListNode* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.MemberNodeAllocator* RebindMemberNodeAllocator(NativeLayouts.MemberNodeAllocator* self, NativeLayouts.MemberNodeAllocator* _Al)
	{
		return self;
	}

	internal unsafe static void DeallocateAllocatorBlock(NativeLayouts.Allocator* self, boost.BoostAibIterator* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static boost.BoostAibIterator* AllocateAllocatorBlock(NativeLayouts.ArrayAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// 1152921504606846975 is ulong.MaxValue / 16, which keeps _Count * 16 from
			// overflowing. For example, 1152921504606846975 * 16 = 18446744073709551600.
			if (_Count <= 1152921504606846975uL)
			{
				// For example, a count of 2 requests 32 bytes.
				memory = @new(_Count * 16uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (boost.BoostAibIterator*)memory;
	}

	/// <summary>
	/// This reports the same 16-byte bound that AllocateAllocatorBlock and AllocateBlock check, so
	/// a count that passes here never takes their over-limit branch.
	/// </summary>
	internal unsafe static ulong GetArrayMaxCount(NativeLayouts.ArrayAllocator* self)
	{
		return 1152921504606846975uL;
	}

	internal unsafe static void DeallocateChunks(NativeLayouts.ChunkAllocator* self, NativeLayouts.PairElement* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.PairAllocator* GetPairAllocator(NativeLayouts.PairAllocator* self)
	{
		return self;
	}

	internal unsafe static NativeLayouts.PairElement* AllocatePairs(NativeLayouts.PairAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// 922337203685477580 is ulong.MaxValue / 20 rounded down, so _Count * 20 at most
			// reaches 18446744073709551600 and never wraps.
			if (_Count <= 922337203685477580uL)
			{
				// For example, a count of 5 requests 5 * 20 = 100 bytes.
				memory = @new(_Count * 20uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.PairElement*)memory;
	}

	internal unsafe static void DeallocatePairArray(NativeLayouts.PairArrayAllocator* self, NativeLayouts.PairElement** _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// The head's stored word is reinterpreted as the address of a node-pointer field, so
	/// dereferencing the result reads the head node's first word. GetTreeHeadRight and
	/// GetTreeHeadLeft read the words at +8 and +16 instead.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock34Size104** GetTreeHeadPointers(NativeLayouts.TreeHead* self)
	{
		return (NativeLayouts.LayoutBlock34Size104**)(*(long*)self);
	}

	internal unsafe static NativeLayouts.ResultBase* AssignBufferResult(NativeLayouts.BufferHolder* self, NativeLayouts.ResultBase* result)
	{
		return result;
	}

	internal unsafe static void DeallocateMapNodes(NativeLayouts.MapAllocator* self, NativeLayouts.LayoutBlock34Size104* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.MapRoot* CopyMapRoot(NativeLayouts.MapRoot* self, NativeLayouts.MapRoot* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.MapRoot* GetMapRoot(NativeLayouts.MapRoot* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.MapRoot* AssignMapRootFrom(NativeLayouts.MapRoot* self, NativeLayouts.MapRoot* other)
	{
		return self;
	}

	/// <summary>
	/// The node's own address is reused as the address of its first pointer field, as NodeAsPointer
	/// does for list nodes.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock34Size104** GetMapNodePointers(NativeLayouts.LayoutBlock34Size104* _Pnode)
	{
		return (NativeLayouts.LayoutBlock34Size104**)_Pnode;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBoxEmpty(boost.BoxEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsSlotEmpty(boost.SlotEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCellEmpty(boost.CellEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsRefEmpty(boost.RefEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsValueEmpty(boost.ValueEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsOptionEmpty(boost.OptionEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsFlagEmpty(boost.FlagEmptyCheck* self)
	{
		return (byte)((*(ulong*)self == 0uL) ? (-1) : 0) != 0;
	}

	/// <summary>
	/// The node address goes into the single word. _Plist is accepted but not read.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock17Size8* InitMapCursor(NativeLayouts.LayoutBlock17Size8* self, NativeLayouts.LayoutBlock34Size104* _Pnode, NativeLayouts.LayoutBlock68Size16* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTreeIteratorEqual(NativeLayouts.LayoutBlock03Size8* self, NativeLayouts.LayoutBlock03Size8* _Right)
	{
		// This compares the stored node addresses only. Two iterators are equal exactly when they
		// refer to the same node.
		return (byte)((*(ulong*)self == *(ulong*)_Right) ? (-1) : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTreeIteratorNotEqual(NativeLayouts.LayoutBlock03Size8* self, NativeLayouts.LayoutBlock03Size8* _Right)
	{
		// This is the negation of IsTreeIteratorEqual. Keep both in step.
		return (byte)((*(ulong*)self == *(ulong*)_Right) ? 0 : (-1)) != 0;
	}

	internal unsafe static NativeLayouts.ProxyAllocator* GetProxyAllocator(NativeLayouts.ProxyAllocator* self)
	{
		return self;
	}

	internal unsafe static void DeallocateProxies(NativeLayouts.ProxyAllocator* self, NativeLayouts._Container_proxy* _Ptr, ulong _Count)
	{
		delete((void*)_Ptr);
	}

	internal unsafe static NativeLayouts.ElementBlockAllocator* CopyElementAllocator(NativeLayouts.ElementBlockAllocator* self, NativeLayouts.ElementBlockAllocator* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.ElementBlockAllocator* GetElementAllocatorB(NativeLayouts.ElementBlockAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.ElementBlockAllocator* AssignElementAllocatorB(NativeLayouts.ElementBlockAllocator* self, NativeLayouts.ElementBlockAllocator* other)
	{
		return self;
	}

	/// <summary>
	/// This matches the 8-byte bound checked by AllocateElements.
	/// </summary>
	internal unsafe static ulong GetElementMaxSize(NativeLayouts.ElementAllocator* self)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static json.UnknownElement** AllocateElementArray(NativeLayouts.ElementArrayAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 2305843009213693951uL)
			{
				memory = @new(_Count * 8uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (json.UnknownElement**)memory;
	}

	/// <summary>
	/// Both numeric arguments to wxo are zero, and the node address returned comes entirely from
	/// wxo.
	/// </summary>
	internal unsafe static NativeLayouts.ListNode* GetNodeChainHead(NativeLayouts.NodeChain* self)
	{
		return wxo(self, 0uL, 0uL);
	}

	internal unsafe static NativeLayouts.MemberNodeAllocator* CopyMemberNodeAllocator(NativeLayouts.MemberNodeAllocator* self, NativeLayouts.MemberNodeAllocator* result)
	{
		return result;
	}

	internal unsafe static NativeLayouts.MemberNodeAllocator* GetMemberNodeAllocator(NativeLayouts.MemberNodeAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal unsafe static NativeLayouts.MemberNodeAllocator* AssignMemberNodeAllocator(NativeLayouts.MemberNodeAllocator* self, NativeLayouts.MemberNodeAllocator* other)
	{
		return self;
	}

	/// <summary>
	/// This has the same 16-byte bound and failure path as AllocateAllocatorBlock.
	/// GetAllocatorMaxSize and GetAllocatorMaxBytes report this bound.
	/// </summary>
	internal unsafe static boost.BoostAibIterator* AllocateBlock(NativeLayouts.Allocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 1152921504606846975uL)
			{
				memory = @new(_Count * 16uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (boost.BoostAibIterator*)memory;
	}

	internal unsafe static ulong GetAllocatorMaxSize(NativeLayouts.Allocator* _Al)
	{
		return 1152921504606846975uL;
	}

	internal unsafe static NativeLayouts.PairElement* AllocateChunks(NativeLayouts.ChunkAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// AllocatePairs repeats this 20-byte bound. Keep the two in step with each other.
			if (_Count <= 922337203685477580uL)
			{
				memory = @new(_Count * 20uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.PairElement*)memory;
	}

	internal unsafe static ulong GetSizeLimit(NativeLayouts.SizeProvider* self)
	{
		// This equals the 20-byte pair and chunk allocators' bound, ulong.MaxValue / 20 rounded
		// down.
		return 922337203685477580uL;
	}

	/// <summary>
	/// Pair pointers take 8 bytes each, so this uses the 8-byte bound rather than the 20-byte one
	/// that AllocatePairs uses.
	/// </summary>
	internal unsafe static NativeLayouts.PairElement** AllocatePairPointers(NativeLayouts.PairRefAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 2305843009213693951uL)
			{
				memory = @new(_Count * 8uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.PairElement**)memory;
	}

	internal unsafe static NativeLayouts.LayoutBlock34Size104** GetTreeHeadLeft(NativeLayouts.TreeHead* self)
	{
		// These read the words at offsets 16 and 8 of the head node. This offset pair must stay in
		// step with the node layout used by AdvanceTreeIterator.
		return (NativeLayouts.LayoutBlock34Size104**)(*(long*)self + 16L);
	}

	/// <summary>
	/// For example, a head word of 0x3000 gives 0x3008 here and 0x3010 from GetTreeHeadLeft.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock34Size104** GetTreeHeadRight(NativeLayouts.TreeHead* self)
	{
		return (NativeLayouts.LayoutBlock34Size104**)(*(long*)self + 8L);
	}

	internal unsafe static void DeallocateMapRootNodes(NativeLayouts.MapRoot* self, NativeLayouts.LayoutBlock34Size104* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// Only the node address is stored. _Plist is not read.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock03Size8* InitTreeIterator(NativeLayouts.LayoutBlock03Size8* self, NativeLayouts.LayoutBlock34Size104* _Pnode, NativeLayouts.LayoutBlock68Size16* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// The iterator storage is reinterpreted as the cursor layout for wxv, so both layouts must
	/// keep the node address in the same first word. self is returned after the call with whatever
	/// node wxv left in it.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock03Size8* AdvanceTreeIterator(NativeLayouts.LayoutBlock03Size8* self)
	{
		wxv((NativeLayouts.LayoutBlock51Size8*)self);
		return self;
	}

	/// <summary>
	/// This returns the cursor's stored node address with no check, so zero gives null.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock34Size104* GetTreeCursorNode(NativeLayouts.LayoutBlock51Size8* self)
	{
		return (NativeLayouts.LayoutBlock34Size104*)(*(long*)self);
	}

	internal unsafe static NativeLayouts._Container_proxy* AllocateProxies(NativeLayouts.ProxyAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// This uses the same 16-byte bound as AllocateAllocatorBlock. The limit has to change
			// together with the multiplier, or the product can wrap.
			if (_Count <= 1152921504606846975uL)
			{
				memory = @new(_Count * 16uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts._Container_proxy*)memory;
	}

	internal unsafe static NativeLayouts.ProxyAllocatorB* GetProxyAllocatorB(NativeLayouts.ProxyAllocatorB* self)
	{
		return self;
	}

	internal unsafe static void DeallocateProxyBlock(NativeLayouts.ProxyAllocatorB* self, NativeLayouts._Container_proxy* _Ptr, ulong count)
	{
		delete((void*)_Ptr);
	}

	/// <summary>
	/// This equals the bound that AllocateElementBlock checks, ulong.MaxValue / 8.
	/// </summary>
	internal unsafe static ulong GetElementBlockMax(NativeLayouts.ElementBlockAllocator* _Al)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static ulong GetAllocatorMaxBytes(NativeLayouts.Allocator* self)
	{
		return 1152921504606846975uL;
	}

	/// <summary>
	/// This equals the 20-byte bound that AllocatePairs checks.
	/// </summary>
	internal unsafe static ulong GetPairAllocatorMax(NativeLayouts.PairAllocator* self)
	{
		return 922337203685477580uL;
	}

	internal unsafe static NativeLayouts.PairElement** AllocatePairArray(NativeLayouts.PairArrayAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 2305843009213693951uL)
			{
				memory = @new(_Count * 8uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.PairElement**)memory;
	}

	/// <summary>
	/// Like InitTreeIterator, this stores the node address in the first word and ignores _Plist.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock51Size8* InitTreeCursor(NativeLayouts.LayoutBlock51Size8* self, NativeLayouts.LayoutBlock34Size104* _Pnode, NativeLayouts.LayoutBlock68Size16* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	/// <summary>
	/// This has the same 16-byte bound as AllocateProxies. A count of 3 requests 48 bytes.
	/// </summary>
	internal unsafe static NativeLayouts._Container_proxy* AllocateProxyBlock(NativeLayouts.ProxyAllocatorB* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 1152921504606846975uL)
			{
				memory = @new(_Count * 16uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts._Container_proxy*)memory;
	}

	internal unsafe static ulong GetElementBlockLimit(NativeLayouts.ElementBlockAllocator* self)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static NativeLayouts.ListNode* AllocateMembers(NativeLayouts.MemberAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// 329406144173384850 is ulong.MaxValue / 56 rounded down. The largest product is
			// 329406144173384850 * 56 = 18446744073709551600.
			if (_Count <= 329406144173384850uL)
			{
				// For example, a count of 2 requests 2 * 56 = 112 bytes.
				memory = @new(_Count * 56uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.ListNode*)memory;
	}

	/// <summary>
	/// This equals the 20-byte bound that AllocateChunks checks, so a count within it never takes
	/// that method's over-limit branch.
	/// </summary>
	internal unsafe static ulong GetChunkMax(NativeLayouts.ChunkAllocator* _Al)
	{
		return 922337203685477580uL;
	}

	internal unsafe static NativeLayouts.LayoutBlock34Size104* AllocateMapNodes(NativeLayouts.MapAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			// 177372539170284150 is ulong.MaxValue / 104 rounded down. The largest product is
			// 177372539170284150 * 104 = 18446744073709551600.
			if (_Count <= 177372539170284150uL)
			{
				// For example, a count of 3 requests 3 * 104 = 312 bytes.
				memory = @new(_Count * 104uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.LayoutBlock34Size104*)memory;
	}

	/// <summary>
	/// This uses the same 56-byte multiplier and bound as AllocateMembers. The limit must change
	/// together with the multiplier, or the product can wrap.
	/// </summary>
	internal unsafe static NativeLayouts.ListNode* AllocateMemberNodes(NativeLayouts.MemberNodeAllocator* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 329406144173384850uL)
			{
				memory = @new(_Count * 56uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.ListNode*)memory;
	}

	internal unsafe static ulong GetChunkLimit(NativeLayouts.ChunkAllocator* self)
	{
		return 922337203685477580uL;
	}

	/// <summary>
	/// This uses the same 104-byte multiplier and bound as AllocateMapNodes. For example, a count
	/// of 1 requests 104 bytes.
	/// </summary>
	internal unsafe static NativeLayouts.LayoutBlock34Size104* AllocateMapRootNodes(NativeLayouts.MapRoot* self, ulong _Count)
	{
		void* memory = null;

		if (_Count != 0uL)
		{
			if (_Count <= 177372539170284150uL)
			{
				memory = @new(_Count * 104uL);
			}
			if (memory == null)
			{
				agiq();
				return null;
			}
		}
		return (NativeLayouts.LayoutBlock34Size104*)memory;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDoubleEqual(json.JsonNumber* self, json.JsonNumber* trivial)
	{
		int flag;

		// This is IEEE equality: NaN never equals itself, and 0.0 equals -0.0.
		if (*(double*)self == *(double*)trivial)
		{
			flag = -1;
		}
		else
		{
			flag = 0;
		}
		return (byte)flag != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBoolEqual(json.JsonBool* self, json.JsonBool* trivial)
	{
		// This compares a single signed byte. Two different non-zero bytes compare unequal, even
		// though both would read as true.
		return (byte)((*(sbyte*)self == *(sbyte*)trivial) ? (-1) : 0) != 0;
	}

	/// <summary>
	/// Both values are reinterpreted as Utf8Buffer, and wyh's result is returned unchanged, so
	/// equality here is whatever wyh decides for those buffers.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsValueEqual(json.JsonValue* self, json.JsonValue* trivial)
	{
		return wyh((NativeLayouts.Utf8Buffer*)self, (NativeLayouts.Utf8Buffer*)trivial);
	}

	/// <summary>
	/// *val is read but never written. Under C's sqrtf, a negative input gives NaN.
	/// </summary>
	internal unsafe static float ComputeSqrt(float* val)
	{
		float value = *val;
		return sqrtf(value);
	}

	internal unsafe static void UninitializeRange(boost.BoostAibIterator* _First, ulong _Count, NativeLayouts.ArrayAllocator* _Al)
	{
		// A default tag value is passed only to select the overload of xhq.
		NativeLayouts._Nonscalar_ptr_iterator_tag tag = default(NativeLayouts._Nonscalar_ptr_iterator_tag);
		xhq(_First, _Count, _Al, null, tag);
	}

	internal unsafe static NativeLayouts.ItemPtr* AssignItemPtr(NativeLayouts.ItemPtr* self, NativeLayouts.MapRoot* other)
	{
		return self;
	}

	internal unsafe static NativeLayouts.ElementPointerAllocator* AssignElementPtrAllocator(NativeLayouts.ElementPointerAllocator* self, NativeLayouts.ElementAllocator* _Right)
	{
		return self;
	}

	internal unsafe static void ReleaseElementPointer(NativeLayouts.ElementAllocator* self, json.UnknownElement** _Ptr)
	{
	}

	internal unsafe static NativeLayouts.ElementRef* AssignElementRef(NativeLayouts.ElementRef* self, NativeLayouts.MemberNodeAllocator* other)
	{
		return self;
	}

	internal unsafe static NativeLayouts.ListNode** GetNodePointerRef(NativeLayouts.ListNode** _Val)
	{
		return _Val;
	}

	internal unsafe static void ReleaseMemberNodePointer(NativeLayouts.MemberAllocator* self, NativeLayouts.ListNode** _Ptr)
	{
	}

	internal unsafe static json.Object.Member* GetMemberRef(json.Object.Member* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// The allocator self is not consulted. _Ptr goes straight to vuh, and the member's memory is
	/// not freed here.
	/// </summary>
	internal unsafe static void DestroyMember(NativeLayouts.MemberAllocator* self, json.Object.Member* _Ptr)
	{
		vuh(_Ptr);
	}

	/// <summary>
	/// For example, if *_Left is A and *_Right is B, then afterward *_Left is B and *_Right is A.
	/// Passing the same address for both leaves it unchanged.
	/// </summary>
	internal unsafe static void SwapFxRecords(LFE.FxData** _Left, LFE.FxData** _Right)
	{
		// This is a plain exchange of the two stored pointers. Ownership moves with them and
		// nothing is freed.
		LFE.FxData* previous = (LFE.FxData*)(*(long*)_Left);
		*(long*)_Left = *(long*)_Right;
		*(long*)_Right = (long)previous;
	}

	internal unsafe static NativeLayouts.PairRefAllocator* AssignPairRef(NativeLayouts.PairRefAllocator* self, NativeLayouts.PairAllocator* _Right)
	{
		return self;
	}

	internal unsafe static void ReleasePairPointer(NativeLayouts.PairAllocator* self, NativeLayouts.PairElement** _Ptr)
	{
	}

	internal unsafe static void ReleaseElementRange(json.UnknownElement** _First, json.UnknownElement** _Last, NativeLayouts.ElementPointerAllocator* _Al)
	{
	}

	internal unsafe static void ReleasePair(NativeLayouts.PairAllocator* self, NativeLayouts.PairElement* _Ptr)
	{
	}

	internal unsafe static void ReleaseProxy(NativeLayouts.ProxyAllocator* self, NativeLayouts._Container_proxy* _Ptr)
	{
	}

	internal unsafe static NativeLayouts.LayoutBlock34Size104** GetMapNodePointerRef(NativeLayouts.LayoutBlock34Size104** _Val)
	{
		return _Val;
	}

	internal unsafe static void ReleaseMapNodePointer(NativeLayouts.MapAllocator* self, NativeLayouts.LayoutBlock34Size104** _Ptr)
	{
	}
}
