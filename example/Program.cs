// The start: plays Unity's part for the game in src/ (filled in with the scenes by a later step).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
