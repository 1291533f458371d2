// The start: plays the part of Unity's player for this app (written by the start issue).
public static class Program
{
    public static int Main(string[] args) => 0;
}
