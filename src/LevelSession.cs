using UnityEngine;
using System;

/// <summary>
/// The game's level session. The game keeps no per-level score: a finished session counts as
/// beaten.
/// </summary>
[Serializable]
public class LevelSession : LevelSession_Template, ISerializationCallbackReceiver
{
    public LevelSession(bool saveable) : base(saveable)
    {
    }
    public LevelSession(LevelSession ls) : base(ls)
    {
    }

    protected override float ResolveBeated()
    {
        return FinishedSession ? 1f : 0f;
    }
}
