/// <summary>
/// Bezier paths of the levels. clearBeziers runs when a level is unloaded; no level of this game
/// builds paths at run time, so there is nothing to clear.
/// </summary>
public class Bezier
{
    public static void clearBeziers()
    {
    }
}
