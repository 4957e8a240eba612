using System;

/// <summary>
/// The profile's quest progress. This game has no quests yet.
/// </summary>
[Serializable]
public class QuestProfile
{
}
