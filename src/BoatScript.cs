/// <summary>
/// Boat props of the water levels. cleanup runs when a level finishes loading; no level of this
/// game spawns boats, so there is nothing left over to clear.
/// </summary>
public class BoatScript
{
    public static void cleanup()
    {
    }
}
