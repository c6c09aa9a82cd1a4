// The start: builds the game's two scenes in code and runs the stand-in player.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
