/*
 * Holds either one dictionary or a list of dictionaries and reads or writes nested entries by path
 * strings such as "orders[1].total". The constructor and UpdateSource copy each top-level
 * dictionary into a case-insensitive one. ParseKeys splits a path into name and [n] tokens, and
 * TraverseAndOperate walks them, passing each token to a callback that returns the next node.
 * GetValue's callback only reads and yields null for missing parts, while AddOrUpdateValue's
 * callback creates missing dictionaries and pads lists as it goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;


using NORRIRA.Forms.Interface.Adapter.Interfaces;


namespace NORRIRA.Forms.Interface.Adapter.Providers;

/// <summary>
/// Provides an 'IDataSource' implementation for accessing and managing 
/// DICTIONARY OBJECTS
///
/// Supports nested dictionaries, lists & case-insensitive key operations
/// </summary>

public class DictionaryDataSource : IDataSource
{
    /// <summary>
    /// Only ever a Dictionary&lt;string, object&gt; or a List&lt;Dictionary&lt;string,
    /// object&gt;&gt;, replaced whole by UpdateSource.
    /// </summary>
    private object _data;

    public DictionaryDataSource(object data)
    {
        if (data is Dictionary<string, object> dictionary)
        {
            _data = ConvertToCaseInsensitive(dictionary);
        }
        else if (data is List<Dictionary<string, object>> list)
        {
            _data = list.Select(dict => ConvertToCaseInsensitive(dict)).ToList();
        }
        else
        {
            throw new ArgumentException("Invalid data type. Must be Dictionary<string, object> or List<Dictionary<string, object>>.");
        }
    }

    private static Dictionary<string, object> ConvertToCaseInsensitive(Dictionary<string, object> dictionary)
    {
        // Only top-level keys become case-insensitive; nested values are the same objects as
        // before. Keys differing only by case, like "Name" and "name", make this constructor throw
        // ArgumentException.
        return new Dictionary<string, object>(dictionary, StringComparer.InvariantCultureIgnoreCase);
    }

    public object GetData()
    {
        return _data;
    }
  
    public void AddOrUpdateValue(string key, object value)
    {
        TraverseAndOperate(key, (current, part, isLast) =>
        {
            if (current is Dictionary<string, object> dict)
            {
                if (isLast)
                {
                    dict[part] = value;
                    return null;
                }

                // Intermediate dictionaries created here use the default case-sensitive comparer.
                // An existing non-dictionary value is returned as is, so the next step throws at
                // the end of this callback.
                if (!dict.ContainsKey(part))
                {
                    dict[part] = new Dictionary<string, object>();
                }
                return dict[part];
            }

            if (current is List<Dictionary<string, object>> list)
            {
                // A name token while the current node is a list, such as "x" on a list root,
                // throws ArgumentException.
                var index = ParseListIndex(part);
                // Pads with empty dictionaries: writing "[3].x" to a one-element list adds three
                // entries.
                EnsureListSize(list, index);

                if (isLast)
                {
                    // Tokens are either a name or "[n]", so for a final "[3]" nothing remains and
                    // the whole element is replaced; a value that is not a dictionary then throws
                    // InvalidCastException.
                    part = RemoveLeadingIndex(part).Trim();
                    if(string.IsNullOrWhiteSpace(part))
                    {
                        list[index] = (Dictionary<string, object>)value;
                    }
                    else
                    {
                        list[index][part] = value;
                    }
                    
                    return null;
                }

                return list[index];
            }

            // Reached when the path continues below a scalar, for example "name.first" where
            // "name" holds a string.
            throw new Exception($"Invalid structure at key '{part}'.");
        });
    }

    static string RemoveLeadingIndex(string input)
    {
        // Regular expression to match a leading '[digit]' pattern followed by an optional '.'
        return Regex.Replace(input, @"^\[\d+\](?:\.)?", string.Empty);
    }

    public object GetValue(string key)
    {
        return TraverseAndOperate(key, (current, part, isLast) =>
        {
            if (current is Dictionary<string, object> dict)
            {
                if (!dict.ContainsKey(part))
                {
                    return null;
                }
                return dict[part];
            }

            if (current is List<Dictionary<string, object>> list)
            {
                // Unlike a missing dictionary key, a name token here throws instead of returning
                // null.
                var index = ParseListIndex(part);
                if (index >= 0 && index < list.Count)
                {
                    return list[index];
                }
            }

            return null;
        });
    }

    private void EnsureListSize(List<Dictionary<string, object>> list, int index)
    {
        while (list.Count <= index)
        {
            list.Add(new Dictionary<string, object>());
        }
    }

    /// <summary>
    /// An empty path, or one without name or [n] tokens, returns the root itself. AddOrUpdateValue
    /// always ends with null because its last step returns null.
    /// </summary>
    private object TraverseAndOperate(string key, Func<object, string, bool, object> operation)
    {
        var keyParts = ParseKeys(key);
        object current = _data;

        for (int i = 0; i < keyParts.Length; i++)
        {
            var keyPart = keyParts[i];
            var isLast = i == keyParts.Length - 1;

            current = operation(current, keyPart, isLast);

            // Stops early so later tokens are not applied to null: with "a" absent, "a.b" returns
            // null.
            if (current == null && !isLast)
            {
                return null;
            }
        }

        return current;
    }

    private string[] ParseKeys(string key)
    {
        // Dots and other separators are dropped: "a.b[0]" gives "a", "b", "[0]", and "a.0" treats
        // "0" as a dictionary key.
        var regex = new Regex(@"(\w+)|\[(\d+)\]");
        return regex.Matches(key).Select(m => m.Value).ToArray();
    }

    private int ParseListIndex(string keyPart)
    {
        if (keyPart.StartsWith("[") && keyPart.EndsWith("]") && int.TryParse(keyPart.Trim('[', ']'), out int index))
        {
            return index;
        }
        throw new ArgumentException($"Invalid list access syntax: '{keyPart}'.");
    }

    public void UpdateSource(object source)
    {
        if (source is Dictionary<string, object> dictionary)
        {
            _data = ConvertToCaseInsensitive(dictionary);
        }
        else if (source is List<Dictionary<string, object>> list)
        {
            _data = list.Select(dict => ConvertToCaseInsensitive(dict)).ToList();
        }
        else
        {
            throw new ArgumentException("Invalid source type. Must be Dictionary<string, object> or List<Dictionary<string, object>>.");
        }
    }

    /// <summary>
    /// Wraps the result under the full path string, so "a.b" gives { "a.b": value }, with a null
    /// value when nothing is found.
    /// </summary>
    public Dictionary<string, object> GetDictionary(string key)
    {
        var data = GetValue(key);
        return new Dictionary<string, object>()
        {
            { key,  data }
        };
    }
}
