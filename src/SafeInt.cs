/// <summary>
/// An int kept masked in memory with the key that NoSecurity gave when it was made.
/// </summary>
[System.Serializable]
public struct SafeInt
{
    public int Masked;
    public int Key;

    public SafeInt(int value)
    {
        Key = NoSecurity.Key;
        Masked = value ^ Key;
    }

    public int GetValue()
    {
        return Masked ^ Key;
    }

    public static SafeInt operator +(SafeInt a, int b)
    {
        return new SafeInt(a.GetValue() + b);
    }

    public static SafeInt operator -(SafeInt a, int b)
    {
        return new SafeInt(a.GetValue() - b);
    }
}
