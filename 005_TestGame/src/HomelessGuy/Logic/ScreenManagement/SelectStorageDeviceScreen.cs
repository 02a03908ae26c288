/*
 * Shows a background image while a storage device is chosen, then moves on to the start screen.
 * Update waits three frames before it does anything else. After that, once
 * hasFinishedSelectionProcess is set, pressing A shows the start screen. The
 * GameSaver_DeviceSelectionMade handler sets that flag and switches to the start screen at once,
 * without waiting for A.
 */
using System;
using BelveRio.Core;
using BelveRio.Core.GameComponents;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using BelveRio.Menus;
using BelveRio.Common.ContentTypes;

namespace HomelessGuy.Logic.ScreenManagement
{
    public class SelectStorageDeviceScreen : GameScreenBase
    {
        public static readonly string DefaultName = "SelectStorageDeviceScreen";

        private int firstFrame;
        private SpriteBatch spriteBatch;
        private ContentInfo<Texture2D> backgroundTex;

        private string bgFilePath = String.Empty;

        private bool hasStartedSelectionProcess = false;
        private bool hasFinishedSelectionProcess = false;

        public SelectStorageDeviceScreen(string backgroundImagePath)
            : base(Global3dGame.Game,
            DefaultName
            )
        {
            bgFilePath = backgroundImagePath;

            // A null or empty path falls back to the white texture, so a background is always
            // loaded.
            if (string.IsNullOrEmpty(bgFilePath))
            {
                bgFilePath = "textures/white";
            }

        }
        #region IGameScreen Members

        public override void Initialize()
        {
            base.Initialize();

            if (!string.IsNullOrEmpty(bgFilePath))
            {
                backgroundTex = new ContentInfo<Texture2D>(bgFilePath);
            }

            spriteBatch = new SpriteBatch(Global3dGame.GraphicsDevice);

            firstFrame = 0;
            hasStartedSelectionProcess = false;
        }

        public override void Update(GameTime gameTime)
        {
            // The first three Update calls return before base.Update. The selection logic first
            // runs on the fourth call.
            if (firstFrame < 3)
            {
                firstFrame++;
                return;
            }

            if (!hasStartedSelectionProcess)
            {
                // Only records that the process has begun; the shown code does not read this flag.
                hasStartedSelectionProcess = true;
            }

            if (hasFinishedSelectionProcess)
            {
                // Uses a just-pressed check, so holding A from an earlier screen does not switch
                // screens.
                if (Global3dGame.Input.InputChecker.CheckButtonJustPressed(Buttons.A))
                {
                    Global3dGame.ScreenManager.ShowScreen(Happy.ScreenManagement.StartScreen.DefaultName);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Event handler: it marks the selection as finished and switches to the start screen
        /// straight away.
        /// </summary>
        void GameSaver_DeviceSelectionMade(object sender, EventArgs e)
        {
            hasFinishedSelectionProcess = true;

            Global3dGame.ScreenManager.ShowScreen(Happy.ScreenManagement.StartScreen.DefaultName);
           
        }

        public override void Draw(GameTime gameTime)
        {
            Global3dGame.GraphicsDevice.Clear(Color.Black);
            if (backgroundTex != null)
            {
                spriteBatch.Begin();
                // Drawn into the title-safe rectangle, so the black clear shows in the margins.
                spriteBatch.Draw(
                    backgroundTex.Asset,
                    Global3dGame.TitleSafeRect,
                    Color.White);
                spriteBatch.End();
            }
        }
        public override void OnScreenActivating()
        {
            base.OnScreenActivating();
        }

        public override void OnScreenDeActivating()
        {
            base.OnScreenDeActivating();
        }
        #endregion

    }
}
