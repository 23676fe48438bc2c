/*
 * A string collection held in a tree whose nodes link to a head sentinel instead of null, plus
 * bidirectional iterators over it. The head is the only node with _Mycont set. Its _Left is the
 * first element and its _Right is the last, and every other node reaches the container through
 * _Head. StringTreeBase exposes the tree as ICollection<string> by walking the nodes in order with
 * next_node and prev_node, and StringSet adds Clone. StringTreeIterator and
 * StringTreeConstIterator each hold one node and step it the same way, but the const one refuses
 * writable references.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualC.StlClr;
using Microsoft.VisualC.StlClr.Generic;
using cliext.impl;

namespace cliext.impl
{
	internal class StringTreeBase : cke, ICollection<string>, IEnumerable<string>
	{
		public StringTreeBase(StringTreeBase _Right)
			: base(_Right)
		{
		}

		public StringTreeBase()
		{
		}

		int ICollection<string>.Count
		{
			get
			{
				return _Mysize;
			}
		}

		bool ICollection<string>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Walks backward from the head, so the last element fills the highest slot: with _Mysize 3
		/// and _First 2, slots 4, 3 and 2 get the last, middle and first strings. The array must
		/// have room from _First on, or the indexer throws after some slots have already been
		/// written.
		/// </summary>
		void ICollection<string>.CopyTo(string[] _Dest, int _First)
		{
			StringTreeNode node = _Myhead;
			for (int index = _Mysize - 1; index >= 0; index--)
			{
				node = node.prev_node();
				_Dest[index + _First] = node._Value;
			}
		}

		IEnumerator<string> IEnumerable<string>.GetEnumerator()
		{
			return new TreeEnumerator<string, string>(_Myhead._Left);
		}

		void ICollection<string>.Add(string _Val)
		{
			// The returned pair is discarded, so callers of Add cannot tell whether the string was
			// inserted.
			GenericPair<StringTreeNode, bool> result = default(GenericPair<StringTreeNode, bool>);
			insert_node(ref result, _Val);
		}

		void ICollection<string>.Clear()
		{
			clear();
		}

		bool ICollection<string>.Contains(string _Val)
		{
			// A linear walk in order using string.Equals rather than a tree lookup; a null _Val
			// throws NullReferenceException.
			for (StringTreeNode node = _Myhead._Left; node != _Myhead; node = node.next_node())
			{
				if (_Val.Equals(node._Value))
				{
					return true;
				}
			}

			return false;
		}

		bool ICollection<string>.Remove(string _Val)
		{
			// Erases only the first matching node, found by the same linear walk as Contains.
			for (StringTreeNode node = _Myhead._Left; node != _Myhead; node = node.next_node())
			{
				if (_Val.Equals(node._Value))
				{
					erase_node(node);
					return true;
				}
			}

			return false;
		}
	}

	internal class StringTree : StringTreeBase
	{
		public StringTree(StringTree _Right)
			: base(_Right)
		{
		}

		public StringTree()
		{
		}
	}
}

namespace cliext
{
	internal class StringSet : StringTree
	{
		public StringSet(StringSet _Right)
			: base(_Right)
		{
		}

		public StringSet()
		{
		}

		public override object Clone()
		{
			// Builds the copy through the StringSet, StringTree and StringTreeBase copy
			// constructors, which pass this up to the base.
			return new StringSet(this);
		}
	}

	internal struct StringTreeIterator : IBidirectionalIterator<string>
	{
		internal StringTreeNode _Mynode;

		/// <summary>
		/// Casts the other iterator's node, so a node of any other type throws
		/// InvalidCastException.
		/// </summary>
		public StringTreeIterator(ContainerBidirectionalIterator<string> _Right)
		{
			_Mynode = (StringTreeNode)_Right.get_node();
		}

		public StringTreeIterator(StringTreeNode _Node)
		{
			_Mynode = _Node;
		}

		public void op_Implicit(ref ContainerBidirectionalIterator<string> result)
		{
			result = new ContainerBidirectionalIterator<string>(_Mynode);
		}

		public int get_bias()
		{
			return 0;
		}

		public object get_node()
		{
			return _Mynode;
		}

		public bool valid()
		{
			// An iterator is valid only while its node is non-null and that node's head carries a
			// container.
			return container() != null;
		}

		public object container()
		{
			return _Mynode == null ? null : _Mynode.container();
		}

		public void next()
		{
			_Mynode = _Mynode.next_node();
		}

		/// <summary>
		/// Comparing against an iterator from a different container, or from this one when it has
		/// no container, throws ArgumentException; otherwise the two are equal when they hold the
		/// same node object with bias 0.
		/// </summary>
		public bool equal_to(IInputIterator<string> _Right)
		{
			if (container() == null || container() != _Right.container())
			{
				throw new ArgumentException();
			}

			return _Right.get_bias() == 0 && (object)_Mynode == _Right.get_node();
		}

		public ref string get_cref()
		{
			return ref _Mynode._Value;
		}

		public ref string get_ref()
		{
			return ref _Mynode._Value;
		}

		public void prev()
		{
			_Mynode = _Mynode.prev_node();
		}

		int IBaseIterator<string>.get_bias()
		{
			return 0;
		}

		object IBaseIterator<string>.get_node()
		{
			return _Mynode;
		}

		bool IBaseIterator<string>.valid()
		{
			return container() != null;
		}

		object IBaseIterator<string>.container()
		{
			return container();
		}

		void IBaseIterator<string>.next()
		{
			_Mynode = _Mynode.next_node();
		}

		bool IInputIterator<string>.equal_to(IInputIterator<string> _Right)
		{
			return equal_to(_Right);
		}

		ref string IInputIterator<string>.get_cref()
		{
			return ref _Mynode._Value;
		}

		ref string IOutputIterator<string>.get_ref()
		{
			return ref _Mynode._Value;
		}

		void IBidirectionalIterator<string>.prev()
		{
			_Mynode = _Mynode.prev_node();
		}
	}
}

namespace cliext.impl
{
	internal class StringTreeNode : INode<string>
	{
		/// <summary>
		/// Set only on the head sentinel; is_head tests this field, and other nodes reach it
		/// through _Head.
		/// </summary>
		public IBidirectionalContainer<string> _Mycont;
		/// <summary>
		/// Every node, the head included, points at the head; a null _Head marks a node outside any
		/// tree, and next_node, prev_node and _Value throw on such a node.
		/// </summary>
		public StringTreeNode _Head;
		public StringTreeNode _Left;
		public StringTreeNode _Parent;
		public StringTreeNode _Right;
		public string _Myval;
		public sbyte _Color;

		public StringTreeNode(StringTreeNode _Larg, StringTreeNode _Parg, StringTreeNode _Rarg, StringTreeNode _Harg, string _Val, sbyte _Carg)
		{
			_Mycont = null;
			_Head = _Harg;
			_Left = _Larg;
			_Parent = _Parg;
			_Right = _Rarg;
			_Myval = _Val;
			_Color = _Carg;
		}

		public StringTreeNode()
		{
		}

		public IBidirectionalContainer<string> container()
		{
			return _Head == null ? null : _Head._Mycont;
		}

		public bool is_head()
		{
			return _Mycont != null;
		}

		public StringTreeNode max_node()
		{
			StringTreeNode node = this;
			while (!node._Right.is_head())
			{
				node = node._Right;
			}
			return node;
		}

		public StringTreeNode min_node()
		{
			StringTreeNode node = this;
			while (!node._Left.is_head())
			{
				node = node._Left;
			}
			return node;
		}

		/// <summary>
		/// In-order successor. With root B, left child A and right child C: A has no right child,
		/// so the climb stops at B because A is B's left child. From C the climb passes B and
		/// reaches the head, which is returned as the end position. Calling it on the head throws.
		/// </summary>
		public StringTreeNode next_node()
		{
			if (this == _Head || _Head == null)
			{
				throw new InvalidOperationException();
			}

			if (!_Right.is_head())
			{
				return _Right.min_node();
			}

			StringTreeNode node = this;
			StringTreeNode parent;
			while (true)
			{
				parent = node._Parent;
				if (parent.is_head() || node != parent._Right)
				{
					break;
				}
				node = parent;
			}
			return parent;
		}

		/// <summary>
		/// In-order predecessor. On the head it returns _Right, the last element, so stepping back
		/// from the end works; stepping back from the first element climbs to the head and throws
		/// instead.
		/// </summary>
		public StringTreeNode prev_node()
		{
			if (_Head == null)
			{
				throw new InvalidOperationException();
			}

			if (is_head())
			{
				return _Right;
			}

			if (!_Left.is_head())
			{
				return _Left.max_node();
			}

			StringTreeNode node = this;
			StringTreeNode parent;
			while (true)
			{
				parent = node._Parent;
				if (parent.is_head() || node != parent._Left)
				{
					break;
				}
				node = parent;
			}

			if (parent.is_head())
			{
				throw new InvalidOperationException();
			}
			return parent;
		}

		/// <summary>
		/// Throws for the head and for detached nodes, so only real elements expose a value.
		/// </summary>
		public virtual ref string _Value
		{
			get
			{
				if (this != _Head && _Head != null)
				{
					return ref _Myval;
				}
				throw new InvalidOperationException();
			}
		}

		IBidirectionalContainer<string> INode<string>.container()
		{
			return container();
		}

		bool INode<string>.is_head()
		{
			return _Mycont != null;
		}

		INode<string> INode<string>.next_node()
		{
			return next_node();
		}

		INode<string> INode<string>.prev_node()
		{
			return prev_node();
		}
	}
}

namespace cliext
{
	internal struct StringTreeConstIterator : IBidirectionalIterator<string>
	{
		internal StringTreeNode _Mynode;

		public StringTreeConstIterator(StringTreeNode _Node)
		{
			_Mynode = _Node;
		}

		public int get_bias()
		{
			return 0;
		}

		public object get_node()
		{
			return _Mynode;
		}

		public bool valid()
		{
			return container() != null;
		}

		public object container()
		{
			return _Mynode == null ? null : _Mynode.container();
		}

		public void next()
		{
			_Mynode = _Mynode.next_node();
		}

		public bool equal_to(IInputIterator<string> _Right)
		{
			if (container() == null || container() != _Right.container())
			{
				throw new ArgumentException();
			}

			return _Right.get_bias() == 0 && (object)_Mynode == _Right.get_node();
		}

		public ref string get_cref()
		{
			return ref _Mynode._Value;
		}

		public void prev()
		{
			_Mynode = _Mynode.prev_node();
		}

		int IBaseIterator<string>.get_bias()
		{
			return 0;
		}

		object IBaseIterator<string>.get_node()
		{
			return _Mynode;
		}

		bool IBaseIterator<string>.valid()
		{
			return container() != null;
		}

		object IBaseIterator<string>.container()
		{
			return container();
		}

		void IBaseIterator<string>.next()
		{
			_Mynode = _Mynode.next_node();
		}

		bool IInputIterator<string>.equal_to(IInputIterator<string> _Right)
		{
			return equal_to(_Right);
		}

		ref string IInputIterator<string>.get_cref()
		{
			return ref _Mynode._Value;
		}

		ref string IOutputIterator<string>.get_ref()
		{
			// The const iterator refuses a writable reference and throws
			// InvalidOperationException.
			throw new InvalidOperationException();
		}

		void IBidirectionalIterator<string>.prev()
		{
			_Mynode = _Mynode.prev_node();
		}
	}

	internal class StringTreeHelper
	{
		public static void unmake_value(ref string value)
		{
		}
	}
}
