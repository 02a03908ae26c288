using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BelveRio.Core.GameComponents
{
    /// <summary>
    /// Holds the game's screens, shows one at a time (updating and drawing only that one) and
    /// fades the whole screen in or out over it.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        public enum Fade
        {
            FadeIn,
            FadeOut
        }

        private const float ShowFadeAmount = 0.04f;
        private readonly List<GameScreenBase> screens;
        private SpriteBatch spriteBatch;
        private Texture2D blank;
        private Color fadeColor;
        private float fadeAlpha;
        private float fadeStep;
        private bool isFading;

        public ScreenManager(GameScreenBase[] screens)
            : base(Global3dGame.Game)
        {
            this.screens = new List<GameScreenBase>(screens);
            FadeColor = Color.Black;
        }

        public IAsynchLoadableGameScreen Playable3DScreen { get; set; }

        public GameScreenLoadingPage Playable3DScreenLoadingScreen { get; set; }

        public Color FadeColor { get; set; }

        public GameScreenBase CurrentScreen { get; private set; }

        /// <summary>
        /// Raised when a fade reaches its end; handlers stay until ClearFadeEndedEvent.
        /// </summary>
        public event EventHandler FadeEnded;

        public GameScreenBase this[string name]
        {
            get { return screens.Find(screen => screen.Name == name); }
        }

        public void ShowScreen(string name)
        {
            GameScreenBase screen = this[name];
            if (screen == null)
            {
                throw new ArgumentException("No screen named " + name);
            }
            ShowScreen(screen);
        }

        /// <summary>
        /// Deactivates the shown screen, initializes the new one before its first show and
        /// activates it.
        /// </summary>
        public void ShowScreen(GameScreenBase screen)
        {
            GameScreenBase old = CurrentScreen;
            if (old != null)
            {
                old.OnScreenDeActivating();
                CurrentScreen = null;
                old.OnScreenDeActivated();
            }
            if (!screen.IsInitialized)
            {
                screen.Initialize();
            }
            screen.OnScreenActivating();
            CurrentScreen = screen;
            if (screen.FadeOnShow)
            {
                SetFade(Fade.FadeIn, ShowFadeAmount, FadeColor);
            }
            screen.OnScreenActivated();
        }

        /// <summary>
        /// A fade out covers the screen with the colour by amountPerUpdate each update; a fade in
        /// uncovers it from full colour.
        /// </summary>
        public void SetFade(Fade fade, float amountPerUpdate, Color color)
        {
            fadeColor = color;
            fadeAlpha = fade == Fade.FadeIn ? 1f : 0f;
            fadeStep = fade == Fade.FadeIn ? -amountPerUpdate : amountPerUpdate;
            isFading = true;
        }

        public void ClearFadeEndedEvent()
        {
            FadeEnded = null;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            blank = new Texture2D(GraphicsDevice, 1, 1);
            blank.SetData(new[] { Color.White });
        }

        public override void Update(GameTime gameTime)
        {
            if (CurrentScreen != null)
            {
                CurrentScreen.Update(gameTime);
            }
            if (isFading)
            {
                fadeAlpha = MathHelper.Clamp(fadeAlpha + fadeStep, 0f, 1f);
                if (fadeAlpha == 0f || fadeAlpha == 1f)
                {
                    isFading = false;
                    FadeEnded?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (CurrentScreen != null)
            {
                CurrentScreen.Draw(gameTime);
            }
            if (fadeAlpha > 0f)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(blank, GraphicsDevice.Viewport.Bounds, fadeColor * fadeAlpha);
                spriteBatch.End();
            }
        }
    }
}
