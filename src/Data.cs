using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Data saved as JSON to its own file in Application.persistentDataPath.
/// FirstSave is true once the data has been saved or loaded from its file.
/// </summary>
[Serializable]
public abstract class Data<T>
{
    public bool Saveable = true;
    public bool FirstSave;

    public abstract string SAVE_FILE { get; }

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, SAVE_FILE); }
    }

    public Data()
    {
    }
    public Data(bool saveable)
    {
        Saveable = saveable;
    }
    public Data(Data<T> copy)
    {
        Saveable = copy.Saveable;
        FirstSave = copy.FirstSave;
    }

    /// <summary>
    /// Does nothing when the data is not Saveable.
    /// </summary>
    public virtual void Save()
    {
        if (!Saveable)
            return;
        FirstSave = true;
        File.WriteAllText(SavePath, JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Returns this object, overwritten from its file when the file exists.
    /// </summary>
    public virtual T Load()
    {
        if (File.Exists(SavePath))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), this);
            FirstSave = true;
        }
        return (T)(object)this;
    }
}
