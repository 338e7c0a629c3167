// Stand-in for the scripting runtime's dynamic array (UnityScript.Lang.Array): an untyped growable list
// that can be turned into a typed array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang {

	public class Array : IEnumerable {
		readonly List<object> items = new List<object>();

		public Array(params object[] values) {
			items.AddRange(values);
		}

		public int length {
			get { return items.Count; }
		}

		public object this[int index] {
			get { return items[index]; }
		}

		// Appends the value and returns the new length.
		public int Push(object value) {
			items.Add(value);
			return items.Count;
		}

		// Copies the elements into a new array of the given element type.
		public System.Array ToBuiltin(Type type) {
			System.Array result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator() {
			return items.GetEnumerator();
		}
	}
}
