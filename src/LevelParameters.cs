using UnityEngine;
using System;

/// <summary>
/// One row of the level table: the level's ID, its scene and its tile (ParentLevel).
/// </summary>
[Serializable]
public class LevelParameters
{
    [SerializeField]
    public int ID;
    [SerializeField]
    public string SceneName = "";
    [SerializeField]
    public int ParentLevel;

    public LevelParameters()
    {
    }
    public LevelParameters(LevelParameters lp)
    {
        ID = lp.ID;
        SceneName = lp.SceneName;
        ParentLevel = lp.ParentLevel;
    }
}
