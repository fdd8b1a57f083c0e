/*
 * Holds a binding set's keys in a SortedList keyed by binding value, and answers lookups that can
 * fall back one level to a parent assembly code's key. A lookup by exact value goes straight to
 * the list. An inheriting lookup that misses first asks the supplied assembly codes for the code
 * whose description equals the value. It then asks for that code's parent and tries once more with
 * the parent's description in upper case. Enumerating the collection yields the BindingKey objects
 * in sorted key order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Belmebex.Especs;
using Belmebex.Integration.Assemblies;

namespace Belmebex.Integration.Bindings
{
    public class BindingKeyCollection : IEnumerable
    {
        /// <summary>
        /// Uses the default string comparer, so matching is case-sensitive; BindingSet and
        /// GetParent upper-case values before looking them up.
        /// </summary>
        private SortedList<string, BindingKey> keys;

        public BindingKeyCollection()
        {
            this.keys = new SortedList<string, BindingKey>();
        }

        public BindingKey this[string bindingValue]
        {
            get { return this.keys[bindingValue]; }
            // Setting adds the key or replaces the existing one, while getting a missing value
            // throws KeyNotFoundException.
            set { this.keys[bindingValue] = value; }
        }

        public bool TryGetBindingKey(string bindingValue, out BindingKey BindingKey, bool allowInherit, AssemblyCodeCollection assemblyCodes)
        {
            bool result = this.keys.TryGetValue(bindingValue, out BindingKey);

            // Inheritance is tried only after a miss. GetParent retries with allowInherit false,
            // so the fallback climbs exactly one level and the null assemblyCodes passed on that
            // retry is never touched.
            if (!result & allowInherit)
            {
                BindingKey = this.GetParent(bindingValue, assemblyCodes);
                result = BindingKey != null;
            }

            return result;
        }

        public void Add(BindingKey BindingKey)
        {
            // A second key with the same binding value makes SortedList.Add throw
            // ArgumentException.
            this.keys.Add(BindingKey.GetBindingValue(), BindingKey);
        }

        public bool Remove(string bindingValue)
        {
            return this.keys.Remove(bindingValue);
        }

        public void Clear()
        {
            this.keys.Clear();
        }

        public int Count
        {
            get { return this.keys.Count; }
        }

        public bool ContainsBindingKey(string bindingValue)
        {
            return this.keys.ContainsKey(bindingValue);
        }

        /// <summary>
        /// Returns the text after the parameter's binding code and delimiter for every key starting
        /// with that code, compared ignoring case. A key too short to hold the code and delimiter
        /// is skipped.
        /// </summary>
        public IList<string> GetParameterValues(AssemblyParameter parameter)
        {
            List<string> values = new List<string>();
            String key = parameter.GetBindingCode();

            foreach (BindingKey bindingKey in this)
            {
                String bindingValue = bindingKey.Key;
                if (bindingValue.StartsWith(key, StringComparison.InvariantCultureIgnoreCase)
                    && bindingValue.Length >= key.Length + Assembly.Delimeter.Length)
                {
                    // For example, with code 'ABC' and a one-character delimiter, a key of 'ABC'
                    // plus the delimiter plus 'W12' yields 'W12'. A key exactly as long as the
                    // code plus the delimiter yields an empty string.
                    String value = bindingValue.Substring(key.Length + Assembly.Delimeter.Length);
                    values.Add(value);
                }
            }

            return values;
        }

        private BindingKey GetParent(string bindingValue, AssemblyCodeCollection assemblyCodes)
        {
            AssemblyCode code;
            if (assemblyCodes.TryGetAssemblyCodeByDescription(bindingValue, out code))
            {
                AssemblyCode parent;
                // A code found by description but lacking a parent ends the search with null.
                if (!assemblyCodes.TryGetParentAssemblyCode(code, out parent))
                {
                    return null;
                }

                BindingKey key;
                if (TryGetBindingKey(parent.Description.ToUpper(), out key, false, null))
                {
                    return key;
                }
            }

            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return this.keys.Values.GetEnumerator();
        }
    }
}
