/*
 * Declares an empty internal class with no members or behavior.
 */
namespace BelveRio.ContentTypes
{
    class Levels
    {
    }
}
