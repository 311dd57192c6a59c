/*
 * Keeps per-possession budgets for the AI in one shared instance. It holds a team-wide count of
 * dribbles and of handball passes, plus five-slot counts of steal attempts, block attempts and
 * delayed defensive reactions, addressed by an index from 0 to 4. The dribble and handball checks
 * consume one unit when they succeed, while the per-slot budgets are checked and consumed by
 * separate calls. OnEndPossesion must be called when possession changes to refill every budget.
 * AntiFrustration is a separate score check that only applies in player-versus-CPU mode.
 */
using UnityEngine;

class Blackboard
{
    private int m_AllowedDribblingTimes = NumDribbling;
    private int m_AllowedHandballPassess = NumHandballPassess;
    /// <summary>
    /// Each array has five entries, so any idx outside 0..4 throws IndexOutOfRangeException in the
    /// accessors below.
    /// </summary>
    private int[] m_AllowedStealsAttempted = { NumStealsAttempted, NumStealsAttempted, NumStealsAttempted, NumStealsAttempted, NumStealsAttempted };
    private int[] m_AllowedBlocksAttempted = { NumBlocksAttempted, NumBlocksAttempted, NumBlocksAttempted, NumBlocksAttempted, NumBlocksAttempted };
    /// <summary>
    /// These start at 2, but OnEndPossesion refills them with a random 1 or 2, so only the first
    /// possession uses the constant.
    /// </summary>
    private int[] m_DefDelayedReaction = { NumDefDelayedReactions, NumDefDelayedReactions, NumDefDelayedReactions, NumDefDelayedReactions, NumDefDelayedReactions };
    /// <summary>
    /// Constants are compile-time values, so the field initializers above may use them even though
    /// they are declared later.
    /// </summary>
    const int NumDribbling = 2;
    const int NumHandballPassess = 2;
    const int NumStealsAttempted = 2;
    const int NumBlocksAttempted = 2;
    const int NumDefDelayedReactions = 2;

    const int AntiFrustrationThreshold = 5;
    private bool m_FrustrationAllowed = true;

    public Blackboard()
    {
    }

    /// <summary>
    /// Created when the class is first used; every caller of instance shares this object and its
    /// counters.
    /// </summary>
    private static Blackboard m_instance = new Blackboard();
    public static Blackboard instance
    {
        get
        {
            return m_instance;
        }
    }

    public int allowedDribblingTimes
    {
        get
        {
            return m_AllowedDribblingTimes;
        }
    }

    /// <summary>
    /// Checks and consumes in one call: with the default of 2, the first two calls return true and
    /// drop the count to 0, and every later call returns false until OnEndPossesion.
    /// </summary>
    public bool isDribblingAllowed()
    {
        if (m_AllowedDribblingTimes > 0)
        {
            m_AllowedDribblingTimes--;
            return true;
        }

        return false;
    }

    public int allowedHandballPassess
    {
        get
        {
            return m_AllowedHandballPassess;
        }
    }

    public bool isHandballPassAllowed()
    {
        if (m_AllowedHandballPassess > 0)
        {
            m_AllowedHandballPassess--;
            return true;
        }

        return false;
    }

    public int GetAllowedStealAttempts(int idx)
    {
        return m_AllowedStealsAttempted[idx];
    }
    public void SetAllowedStealAttempts(int idx, int newValue)
    {
        m_AllowedStealsAttempted[idx] = newValue;
    }
    public bool isStealAllowed(int idx)
    {
        return m_AllowedStealsAttempted[idx] > 0;
    }
    /// <summary>
    /// Never goes below zero; isStealAllowed only checks, so both calls are needed to check and
    /// then use an attempt.
    /// </summary>
    public void ConsumeStealAttempt(int idx)
    { 
        if (m_AllowedStealsAttempted[idx] > 0)
        {
            m_AllowedStealsAttempted[idx]--;
        }
    }

    public int GetAllowedBlockAttempts(int idx)
    {
        return m_AllowedBlocksAttempted[idx];
    }
    public void SetAllowedBlockAttempts(int idx, int newValue)
    {
        m_AllowedBlocksAttempted[idx] = newValue;
    }
    public bool isBlockAllowed(int idx)
    {
        return m_AllowedBlocksAttempted[idx] > 0;
    }
    public void ConsumeBlockAttempt(int idx)
    {
        if (m_AllowedBlocksAttempted[idx] > 0)
        {
            m_AllowedBlocksAttempted[idx]--;
        }
    }

    public int GetDefDelayedReaction(int idx)
    {
        return m_DefDelayedReaction[idx];
    }
    public void SetDefDelayedReaction(int idx, int newValue)
    {
        m_DefDelayedReaction[idx] = newValue;
    }
    public bool isDefDelayedReactioApplied(int idx)
    {
        return m_DefDelayedReaction[idx] > 0;
    }
    public void ConsumeDefDelayedReaction(int idx)
    {
        if (m_DefDelayedReaction[idx] > 0)
        {
            m_DefDelayedReaction[idx]--;
        }
    }

    public bool activeFrustation
    {
        get
        {
            return m_FrustrationAllowed;
        }
        set
        {
            m_FrustrationAllowed = value;
        }
    }

    /// <summary>
    /// Returns true only in Mode.pve when ScoreDifference, called with the CPU team first, exceeds
    /// 5; a difference of exactly 5 returns false, 6 returns true.
    /// </summary>
    public bool AntiFrustration(BasketTeam _playerTeam, BasketTeam _cpuTeam)
    {
        if (Stats.gameMode == Mode.pve)
        {
            int scorediff = Utils.ScoreDifference(_cpuTeam, _playerTeam);
            return scorediff > AntiFrustrationThreshold;
        }
        return false;
    }

    public void OnEndPossesion()
    {
        m_AllowedDribblingTimes = NumDribbling;
        m_AllowedHandballPassess = NumHandballPassess;
        
        for (int i = 0; i < 5; ++i)
        {
            m_AllowedStealsAttempted[i] = NumStealsAttempted;
        }
        for (int i = 0; i < 5; ++i)
        {
            m_AllowedBlocksAttempted[i] = NumBlocksAttempted;
        }
        for (int i = 0; i < 5; ++i)
        {
            // Random.Range with int bounds excludes the upper bound, so each slot gets 1 or 2.
            m_DefDelayedReaction[i] = UnityEngine.Random.Range(1, 3);
        }
    }
}
