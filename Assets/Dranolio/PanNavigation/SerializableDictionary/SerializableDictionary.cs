/*
 * A dictionary Unity can serialize. Entries live in a non-serialized Dictionary at runtime; just
 * before Unity serializes they are copied into parallel key and value arrays, and after
 * deserialization the dictionary is rebuilt from those arrays, which are then cleared. The inner
 * dictionary is created lazily, so every member copes with a null one: most readers report empty,
 * while writers and some readers create it first. DrawableDictionary is an empty non-generic base
 * shared by every key and value type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation.SerializableDictionary
{
	public abstract class DrawableDictionary { }

	[Serializable]
	public class SerializableDictionary<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, ISerializationCallbackReceiver
	{
		/// <summary>
		/// Unity skips this field; only _keys and _values are serialized, and the callbacks below
		/// convert between them and this field.
		/// </summary>
		[NonSerialized]
		private Dictionary<TKey, TValue> _dict;

		#region Extended

		public int Count
		{
			// Reports 0 without creating the dictionary.
			get { return _dict != null ? _dict.Count : 0; }
		}

		public void Add(TKey key, TValue value)
		{
			if (_dict == null)
			{
				_dict = new Dictionary<TKey, TValue>();
			}
			// A duplicate key throws from Dictionary.Add; the indexer setter overwrites instead.
			_dict.Add(key, value);
		}

		public bool ContainsKey(TKey key)
		{
			if (_dict == null)
			{
				return false;
			}
			return _dict.ContainsKey(key);
		}

		public ICollection<TKey> Keys
		{
			get
			{
				if (_dict == null)
				{
					// Reading Keys creates the dictionary, so afterwards it is never null.
					_dict = new Dictionary<TKey, TValue>();
				}
				return _dict.Keys;
			}
		}

		public bool Remove(TKey key)
		{
			if (_dict == null)
			{
				return false;
			}
			return _dict.Remove(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			if (_dict == null)
			{
				value = default(TValue);
				return false;
			}
			return _dict.TryGetValue(key, out value);
		}

		public ICollection<TValue> Values
		{
			get
			{
				if (_dict == null)
				{
					_dict = new Dictionary<TKey, TValue>();
				}
				return _dict.Values;
			}
		}

		public TValue this[TKey key]
		{
			get
			{
				if (_dict == null)
				{
					// With no dictionary, reading any key throws KeyNotFoundException, just as a
					// missing key does in an existing one.
					throw new KeyNotFoundException();
				}
				return _dict[key];
			}
			set
			{
				if (_dict == null)
				{
					_dict = new Dictionary<TKey, TValue>();
				}
				// The setter adds or overwrites and does not throw on an existing key.
				_dict[key] = value;
			}
		}

		public void Clear()
		{
			if (_dict != null)
			{
				// Clear keeps the inner dictionary instead of discarding it.
				_dict.Clear();
			}
		}

		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
		{
			if (_dict == null)
			{
				_dict = new Dictionary<TKey, TValue>();
			}
			((IDictionary<TKey, TValue>)_dict).Add(item);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
		{
			if (_dict == null)
			{
				return false;
			}
			return ((IDictionary<TKey, TValue>)_dict).Contains(item);
		}

		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			if (_dict == null)
			{
				// With no dictionary nothing is copied.
				return;
			}
			((IDictionary<TKey, TValue>)_dict).CopyTo(array, arrayIndex);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
		{
			if (_dict == null)
			{
				return false;
			}
			return ((IDictionary<TKey, TValue>)_dict).Remove(item);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// foreach on this type binds to this public method and its struct enumerator; it creates
		/// the dictionary so there is one to enumerate.
		/// </summary>
		public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
		{
			if (_dict == null)
			{
				_dict = new Dictionary<TKey, TValue>();
			}
			return _dict.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			if (_dict == null)
			{
				// The interface versions return an empty enumerator instead of creating the
				// dictionary.
				return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
			}
			return ((IEnumerable)_dict).GetEnumerator();
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			if (_dict == null)
			{
				return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
			}
			return ((IEnumerable<KeyValuePair<TKey, TValue>>)_dict).GetEnumerator();
		}

		#endregion

		#region Serialization logic

		// Actual keys/values for serialization

		[SerializeField]
		private TKey[] _keys;
		[SerializeField]
		private TValue[] _values;

		// Load dictionary from lists
		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
			// If either array is null, nothing is loaded and any existing dictionary is left as it
			// was; both arrays are still cleared below.
			if (_keys != null && _values != null)
			{
				if (_dict == null)
					_dict = new Dictionary<TKey, TValue>(_keys.Length);
				else
					_dict.Clear();


				for (int i = 0; i < _keys.Length; ++i)
				{
					// Keys beyond the value array get default values, and values beyond the key
					// array are dropped: 3 keys and 2 values give the third key default(TValue).
					if (i < _values.Length)
					{
						// Indexer assignment means a duplicate key in the array keeps its last
						// value instead of throwing.
						_dict[_keys[i]] = _values[i];
					}
					else
					{
						_dict[_keys[i]] = default(TValue);
					}
				}
			}

			// After loading, the dictionary is the only live copy until the next serialization
			// fills the arrays again.
			_keys = null;
			_values = null;
		}



		// Save dictionary to lists
		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
			// An empty or missing dictionary is written as null arrays, and loading null arrays
			// leaves the dictionary untouched.
			if (_dict == null || _dict.Count == 0)
			{
				_keys = null;
				_values = null;
				return;
			}

			int count = _dict.Count;
			_keys = new TKey[count];
			_values = new TValue[count];

			int i = 0;
			// Both arrays are filled in one enumeration, so key i and value i always come from the
			// same entry.
			foreach (var kvp in _dict)
			{

				_keys[i] = kvp.Key;
				_values[i] = kvp.Value;

				++i;
			}
		}

		#endregion
	}
}
