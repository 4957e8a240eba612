/// <summary>
/// What to do when the profile and a resumed session disagree on the level.
/// </summary>
public enum FixProfileSessionDiscrepancy { DontFix, MatchProfileToSession, KillSession }

/// <summary>
/// Where to go after winning a level: the next level, the menu or the levels menu.
/// </summary>
public enum WinGameBehaviourEnum { NextLevel, GoToMenu, GoToLevelsMenu }
public enum WinGameBehaviourMenuLevelsEnum { NextLevel, GoToMenu, GoToLevelsMenu }

/// <summary>
/// Where to go after losing a level: restart it or go to the menu.
/// </summary>
public enum LoseGameBehaviourEnum { RestartLevel, GoToMenu }

/// <summary>
/// Whether a lost level's results are discarded or kept in the profile.
/// </summary>
public enum MergeWhenLoseGameBehaviourEnum { DiscardSessionBenefits, KeepSessionBenefits }

/// <summary>
/// How the next level is chosen: after the most recent win, or after the highest level ever won.
/// </summary>
public enum NextLevelBehaviourEnum { MostRecentSession, GreaterLevelEverBeated }

/// <summary>
/// Which levels the levels menu unlocks.
/// </summary>
public enum UnlockLevelModeEnum { NextLevel, NextLevelForced, AllLevels, QuestLevel, AfterFirst }

/// <summary>
/// How a tile is unlocked: every level of the tile before beaten, or xStars of them.
/// </summary>
public enum UnlockTileModeEnum { AllPrevious, XStars }

/// <summary>
/// Whether the button to the levels map is shown.
/// </summary>
public enum ButtonToMapEnum { Hidden, Shown }

/// <summary>
/// What happens once the last level is beaten.
/// </summary>
public enum EndGameBehaviourEnum { Loop, LoadLevel0, ResetProfileLevels }
public enum EndGameBehaviourSceneLoadEnum { NextLevel, GoToHome, GoToMap }

/// <summary>
/// How a scene is loaded: at once, asynchronously, or through the loading screen.
/// </summary>
public enum LoadingMode { Sync, ASync, LoadingScreen }

/// <summary>
/// The player's answer to the GDPR consent pop-up.
/// </summary>
public enum GDPRAnswerEnum { NoAnswer, Accepted, Declined }
