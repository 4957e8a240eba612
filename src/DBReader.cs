/// <summary>
/// The game's level table reader.
/// </summary>
public class DBReader : DBReader_Template
{
    protected DBReader() : base()
    {
    }
}
