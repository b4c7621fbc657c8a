/*
 * Holds one trie node: an integer code, a parent link from which depth is derived, two integer
 * bounds and an optional Term.
 */
using System;

namespace Albenor.Tokenizer
{

	public class TrieNode {

		private int code;
		private int depth;
		private int left;
		private int right;
		
		private TrieNode parent;
		
		private Term term;
		
		
		public TrieNode() {
			
		}
		
		public TrieNode(int code) {
			this.code = code;
		}
		
		public TrieNode(TrieNode parent, int code) {
			this.code = code;
			this.Parent = parent;
		}
		
		public TrieNode(TrieNode parent, int code, int left, int right) {
			this.Parent = parent;
			this.code = code;
			this.left = left;
			this.right = right;
		}
		
		public int Left {
			get {
				return left;
			}
			set {
				left = value;
			}
		}
		
		public int Right {
			get {
				return right;
			}
			
			set {
				right = value;
			}
		}
		
		public int Depth {
			get {
				return depth;
			}
			//set using Parent
		}
		
		public TrieNode Parent {
			get {
				return parent;
			}
			
			// Depth is set only here, one more than the parent's, so a parentless node stays at
			// depth 0 and its child gets 1; parent must not be null.
			private set {
				parent = value;
				depth = parent.Depth + 1;	
			}
		}
		
		public int Code {
			get {
				return code;
			}
			set {
				code = value;
			}
		}
		
		public Term Term {
			get {
				return term;
			}
			set {
				term = value;
			}
		}
		
		/// <summary>
		/// Only exact TrieNode instances with equal codes match; parent, depth and term are
		/// ignored, consistent with GetHashCode.
		/// </summary>
		public override bool Equals(object o) {
			if (o == null) {
				return false;
			}
                    
			if (!typeof(TrieNode).Equals(o.GetType())) {
				return false;
			}
                    
			TrieNode other = (TrieNode) o;
			
			return code == other.code;
		}
		
		public override int GetHashCode() {
			return code;
		}
		
	}

}
