namespace BelveRio.Core.GameComponents
{
    /// <summary>
    /// Only a field type here: the game keeps slots for its intro and credits logos.
    /// </summary>
    public class LogoScreenCollection
    {
    }
}
