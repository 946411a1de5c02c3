/// <summary>
/// Holds the key SafeInt masks with; Init picks a random key from 1 to int.MaxValue - 1.
/// </summary>
public static class NoSecurity
{
    public static int Key;

    public static void Init()
    {
        Key = UnityEngine.Random.Range(1, int.MaxValue);
    }
}
