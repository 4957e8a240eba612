using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The level table, read once from Resources/Levels.csv (columns ID,SceneName,Tile).
/// Unity's static classes cannot be inherited, so this is a class of static members.
/// </summary>
public class DBReader_Template
{
    static List<LevelParameters> _levels;
    static bool _read;

    protected DBReader_Template()
    {
    }

    /// <summary>
    /// Null when the table could not be read.
    /// </summary>
    static List<LevelParameters> Levels
    {
        get
        {
            if (!_read)
            {
                _read = true;
                _levels = ReadLevels();
            }
            return _levels;
        }
    }

    static List<LevelParameters> ReadLevels()
    {
        TextAsset csv = Resources.Load<TextAsset>("Levels");
        if (csv == null)
        {
            Trace.LogError("DB: No se encontró Levels.csv");
            return null;
        }

        List<LevelParameters> result = new List<LevelParameters>();
        string[] lines = csv.text.Split('\n');
        // The first line is the header.
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0)
                continue;
            string[] cells = line.Split(',');
            result.Add(new LevelParameters()
            {
                ID = int.Parse(cells[0].Trim()),
                SceneName = cells[1].Trim(),
                ParentLevel = int.Parse(cells[2].Trim())
            });
        }
        return result;
    }

    /// <summary>
    /// A copy of the level's parameters; an unknown ID gives empty parameters.
    /// </summary>
    public static LevelParameters GetLevelParameters(int id)
    {
        if (Levels != null)
        {
            LevelParameters lp = Levels.Find(x => x.ID == id);
            if (lp != null)
                return new LevelParameters(lp);
        }
        return new LevelParameters();
    }

    /// <summary>
    /// -1 when the table could not be read.
    /// </summary>
    public static int GetNumberOfLevelParameters()
    {
        if (Levels == null)
            return -1;
        return Levels.Count;
    }

    public static int GetMaxLevel()
    {
        int max = 0;
        if (Levels != null)
        {
            foreach (LevelParameters lp in Levels)
            {
                if (lp.ID > max)
                    max = lp.ID;
            }
        }
        return max;
    }

    /// <summary>
    /// The IDs of the tile's levels, in ascending order.
    /// </summary>
    public static List<int> GetLevelsAtTile(int tile)
    {
        List<int> result = new List<int>();
        if (Levels != null)
        {
            foreach (LevelParameters lp in Levels)
            {
                if (lp.ParentLevel == tile)
                    result.Add(lp.ID);
            }
        }
        result.Sort();
        return result;
    }

    /// <summary>
    /// {place of the level in its tile counted from 1, tile, number of levels in that tile}.
    /// Level 7 gives {2, 2, 5}.
    /// </summary>
    public static int[] GetRelativeLevelAndTile(int id)
    {
        int tile = GetLevelParameters(id).ParentLevel;
        List<int> levels = GetLevelsAtTile(tile);
        return new int[] { levels.IndexOf(id) + 1, tile, levels.Count };
    }
}
