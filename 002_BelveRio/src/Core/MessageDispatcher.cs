namespace BelveRio.Core
{
    /// <summary>
    /// Only a field type here: the engine's shell keeps one slot for it.
    /// </summary>
    public class MessageDispatcher
    {
    }
}
