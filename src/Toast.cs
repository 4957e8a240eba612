/// <summary>
/// Short on-screen messages. Initialized by GameFlow with its ToastSettings.
/// </summary>
public static class Toast
{
    public static bool initializated;
    static ToastSettings settings;

    public static void Initialize(ToastSettings toastSettings)
    {
        settings = toastSettings;
        initializated = true;
    }
}
