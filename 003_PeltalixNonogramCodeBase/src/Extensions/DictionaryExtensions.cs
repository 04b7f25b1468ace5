/*
 * Reverse lookups on a Dictionary. Both methods scan the pairs in enumeration order and compare
 * values with the default equality comparer, stopping at the first match. With duplicate values,
 * the key returned is the one whose pair enumerates first.
 */
using System.Collections.Generic;

namespace Peltalix.Nonogram.CodeBase.Extensions
{
    public static class DictionaryExtensions
    {
        public static TKey GetKeyByValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value)
        {
            // Перебираем каждый элемент в словаре
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                {
                    return pair.Key; // Возвращаем ключ, если значение найдено
                }
            }

            // Reached only when no pair matched, which includes an empty dictionary.
            throw new KeyNotFoundException($"Value {value} was not found in the dictionary.");
        }

        public static bool TryGetKeyByValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value,
            out TKey key)
        {
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                {
                    key = pair.Key;
                    return true;
                }
            }

            // Nothing matched, so the key gets its type's default.
            key = default;
            return false;
        }
    }
}
