using UnityEngine;

/// <summary>
/// Sits on the briefing screen and fills its texts for a level: the level number and that level's
/// brief from the list the screen holds (the last one serves the levels past its end).
/// </summary>
public class BriefReader : MonoBehaviour
{
    public static BriefReader self;

    public LandenexSubText txt_level;
    public LandenexSubText txt_brief;
    public string[] briefs = new string[0];

    public static void setValuesForLevel(int inLevel)
    {
        if (self == null)
            return;

        self.txt_level.text = "LEVEL " + inLevel.ToString("00");
        if (self.briefs.Length > 0)
            self.txt_brief.text = self.briefs[Mathf.Min(Mathf.Max(inLevel - 1, 0), self.briefs.Length - 1)];
    }
}
