// Stands in for azixMcAze's SerializableDictionary: a Dictionary that Unity can serialize.
using System.Collections.Generic;

public static class SerializableDictionary
{
    public class Storage<T>
    {
    }
}

public class SerializableDictionary<TKey, TValue, TValueStorage> : Dictionary<TKey, TValue>
    where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
}
