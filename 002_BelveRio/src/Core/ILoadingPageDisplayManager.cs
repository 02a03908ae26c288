using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core
{
    /// <summary>
    /// Draws a loading page in place of its own texture; value is the load's progress, 0 to 100.
    /// </summary>
    public interface ILoadingPageDisplayManager
    {
        void Initialize();

        void Update(GameTime gameTime, float value);

        void Draw(GameTime gameTime, SpriteBatch sb, float value);
    }
}
