/// <summary>
/// The game's pop-up.
/// </summary>
public class PopUp : PopUp_Template
{
}
