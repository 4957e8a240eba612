/// <summary>
/// Delegate types shared by the game flow, the level session and the ad manager.
/// </summary>
public delegate void GenericHandler();
public delegate void IntChangedEventHandler(int value);
public delegate void ProfileChangedHandler(Profile profile);
public delegate void RewardedEventHandler(string type, double amount);
