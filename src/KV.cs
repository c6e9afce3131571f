/// <summary>
/// Mutable key-value pair with two public fields that the constructor sets.
/// </summary>
public struct KV<T1, T2> {
    public T1 Key; public T2 Value;

    public KV(T1 key, T2 value) {
        Key = key; Value = value;
    }
}
