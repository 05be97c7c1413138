using UnityEngine;

/// <summary>
/// Sits on the briefing screen and fills its texts for a brief: briefs are numbered from 1 for
/// level 0, so brief n shows level n-1 and the nth entry of the list the screen holds (the last
/// entry serves the briefs past its end).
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

        self.txt_level.text = "LEVEL " + (inLevel - 1).ToString("00");
        if (self.briefs.Length > 0)
            self.txt_brief.text = self.briefs[Mathf.Min(Mathf.Max(inLevel - 1, 0), self.briefs.Length - 1)];
    }
}
