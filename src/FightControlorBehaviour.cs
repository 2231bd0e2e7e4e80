using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the screens that start fights (stages, arena, plunder, tower, bounty and the other
/// dungeons, mines, and the tab bar's scripted first fight). A screen asks its server for a fight,
/// parses the reply with PKInfoSAXHandler and calls enterFightView; when the fight is over the
/// same PKInfo comes back to the screen's own busiPKFinshData override, which shows the result.
/// The fight's pictures are art and are not drawn here: the fight runs over game time, one round
/// every RoundTime seconds, with isFight set and input locked while it plays.
/// </summary>
public class FightControlorBehaviour : BaseMonoBehaviour
{
    // Game seconds that one round of the fight takes.
    public const float RoundTime = 0.5f;
    // A fight never runs longer than this many rounds.
    private const int MaxRounds = 30;
    // Rounds of the scripted fight that has no PKInfo (FightType.ISXUNIZHANDOU).
    private const int XuNiRounds = 3;

    /// <summary>
    /// Plays the fight and then hands pkinfo to busiPKFinshData. pkinfo may be null for the
    /// scripted fight of a new area. A call while another fight plays is ignored.
    /// isSkip goes straight to the result, isSpeedUp plays the rounds at twice the speed, and
    /// isReplay plays the fight without handing it over (no result is shown).
    /// </summary>
    protected void enterFightView(string fightName, PKInfo pkinfo, FightType fightType, bool isSkip = false, bool isSpeedUp = false, bool isReplay = false)
    {
        if (isFight)
        {
            Debug.Log("A fight is already playing: " + fightType + " " + fightName + " ignored");
            return;
        }
        int rounds = isSkip ? 0 : getRoundCount(pkinfo);
        float roundTime = isSpeedUp ? RoundTime / 2f : RoundTime;
        StartCoroutine(playFight(fightName, pkinfo, fightType, rounds, roundTime, isReplay));
    }

    /// <summary>
    /// The fight's end: each fighting screen overrides it to show the result that pkinfo carries.
    /// </summary>
    public virtual void busiPKFinshData(PKInfo pkinfo)
    {
    }

    /// <summary>
    /// PK1 is the fight's record, one '|'-separated entry a round; empty entries and the literal
    /// "null" don't count. At least one round is played and at most MaxRounds.
    /// </summary>
    private static int getRoundCount(PKInfo pkinfo)
    {
        if (pkinfo == null)
        {
            return XuNiRounds;
        }
        int rounds = 0;
        if (pkinfo.PK1 != null)
        {
            foreach (string round in pkinfo.PK1.Split('|'))
            {
                if (round.Trim().Length > 0 && !round.Equals("null"))
                {
                    rounds++;
                }
            }
        }
        return Mathf.Clamp(rounds, 1, MaxRounds);
    }

    private IEnumerator playFight(string fightName, PKInfo pkinfo, FightType fightType, int rounds, float roundTime, bool isReplay)
    {
        isFight = true;
        Debug.Log("Fight " + fightType + " " + fightName + ": " + rounds + " rounds");
        for (int i = 0; i < rounds; i++)
        {
            // Locked again each round, since a request's reply that arrived meanwhile unlocks input.
            lockEvent();
            yield return new WaitForSeconds(roundTime);
        }
        isFight = false;
        unlockEvent();
        Debug.Log("Fight " + fightType + " " + fightName + " over");
        if (!isReplay)
        {
            busiPKFinshData(pkinfo);
        }
    }
}
