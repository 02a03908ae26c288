/*
 * Loads every asset listed in a content config on a background thread, moving CurrentValue from 0
 * to 100 and keeping the created ContentInfo objects in a cache keyed by asset path. Load is the
 * IAsynchLoadableGameScreen entry point, and IsLoading, IsReady and IsFailure report its state to
 * whatever polls them. As a screen it only clears to black; a few updates after it is shown, it
 * disables itself and shows CompleteScreenName.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using BelveRio.Core;
using BelveRio.Core.GameComponents;
using BelveRio.Core.SceneManagement;
using System.Threading;

namespace HomelessGuy.Logic.ScreenManagement
{
    public class AssetPreloadScreen : GameScreenBase, IAsynchLoadableGameScreen
    {
        public static readonly string DefaultName = "AssetPreloadScreen";

        #region IAsynchLoadableGameScreen Members

        public string CurrentMessage { get; set; }
        public float CurrentValue { get; set; }
        public string ErrorMessage { get; set; }
        public bool IsFailure { get; set; }
        public bool IsLoading { get; set; }
        public bool IsReady { get; set; }

        /// <summary>
        /// Returns at once if a load has finished or is running, so repeated calls do not restart
        /// the load.
        /// </summary>
        public void Load()
        {
            if (IsReady)
            {
                return;
            }

            if (IsLoading)
            {
                return;
            }

            try
            {
                // A missing or unreadable config is swallowed and treated like an empty list.
                objectList = this.Game.Content.Load<List<SceneObjectDefinition>>(configPath);
            }
            catch { }

            // With nothing to load, the screen reports ready at once and no thread starts.
            if (objectList == null || objectList.Count < 1)
            {
                IsReady = true;
                IsLoading = true;
                return;
            }

            IsLoading = true;
            IsReady = false;
            CurrentValue = 0;
            CurrentMessage = string.Empty;
            CurrentMessage += "Load Starting \n";

            loadingContentThread = new Thread(new ThreadStart(() =>
            {
                Thread.CurrentThread.SetProcessorAffinity(5);
                
                try
                {
                    // When the game exits, the thread is marked as background so the process can
                    // end without waiting for the load to finish.
                    this.Game.Exiting += (s, e) =>
                    {
                        if (this.loadingContentThread != null)
                        {
                            this.loadingContentThread.IsBackground = true;
                        }
                    };

                   
                    int count = 0;
                    // Types without a loading case are skipped; Shader entries whose
                    // ExtensionString is "song" by SameAs are loaded as Song.
                    foreach (SceneObjectDefinition def in objectList)
                    {
                        count++;
                       
                        switch (def.Type)
                        {
                            case SceneObjectTypes.Environment:
                                break;
                            case SceneObjectTypes.Model:
                                this.Load<Model>(def.AssetPath);
                                break;
                            case SceneObjectTypes.Texture:
                                this.Load<Texture2D>(def.AssetPath);
                                break;
                            case SceneObjectTypes.Sound:
                                break;
                            case SceneObjectTypes.Weapon:
                                break;
                            case SceneObjectTypes.Music:
                                this.Load<Song>(def.AssetPath);
                                break;
                            case SceneObjectTypes.Shader:
                                if (def.ExtensionString.SameAs("song"))
                                {
                                    this.Load<Song>(def.AssetPath);
                                }
                                else
                                {
                                this.Load<Effect>(def.AssetPath);
                                }
                                break;
                            case SceneObjectTypes.Light:
                                break;
                            case SceneObjectTypes.Spawner:
                                break;
                            case SceneObjectTypes.Enemy:
                                this.Load<Texture2D>(def.AssetPath);
                                break;
                            default:
                                break;
                        }
                        
                        // A 70 ms pause per entry, so ten entries take at least 0.7 s.
                        Thread.Sleep(70);
                        // Progress is capped at 90 until the loop ends: with 10 entries it reads
                        // 10, 20 and so on, reaches 90 after the ninth, stays at 90 after the
                        // tenth, and then jumps to 100 below.
                        CurrentValue = MathHelper.Clamp((float)count / objectList.Count * 100, 0, 90);
                    }

                    CurrentValue = 100;
                   
                    loadingContentThread = null;
                    IsReady = true;
                }
                catch (Exception exc)
                {
                    // On failure the screen's content is unloaded, ignoring any second error, and
                    // the exception and message are stored; IsReady stays false and IsLoading
                    // stays true.
                    try
                    {
                        this.UnloadContent();
                    }
                    catch{}
                    this.exception = exc;
                    ErrorMessage = "Failed Loading Game Scene. " + exc.Message;
                    IsFailure = true;
                }

                return;
            }));

            loadingContentThread.Name = "Loading Thread";
            loadingContentThread.Start();
        }

        #endregion

        Dictionary<string,object> CachedAssets = new Dictionary<string,object>();

        string configPath = string.Empty;
        List<SceneObjectDefinition> objectList;
        Thread loadingContentThread;
        int currentFrame = 0;

        #region Initialization

        public AssetPreloadScreen(string screenConfigPath) : base(Global3dGame.Game, DefaultName)
        {
            this.configPath = screenConfigPath;
            this.IsReady = false;
            this.IsLoading = false;
            this.Name = DefaultName;
        }

        public string CompleteScreenName { get; set; }

        public override void Initialize()
        {
            //nothing here
        }

        #endregion

        #region Update/Draw

        /// <summary>
        /// After the fourth update since activation, the screen turns itself off and shows
        /// CompleteScreenName; this does not wait for IsReady.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            currentFrame++;

            if (currentFrame > 3)
            {
                Enabled = false;
                Visible = false;
                currentFrame = 0;
                BelveRio.Core.Global3dGame.ScreenManager.ShowScreen(CompleteScreenName);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            BelveRio.Core.Global3dGame.GraphicsDevice.Clear(Color.Black);
        }

        public override void OnScreenActivating()
        {
            // Resetting the counter gives every activation the full count of frames.
            currentFrame = 0;
            base.OnScreenActivating();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// One ContentInfo is created per path and held in CachedAssets for the life of the screen,
        /// so a path listed twice is created only once.
        /// </summary>
        private void Load<T>(string assetPath)
        {
            if (CachedAssets.ContainsKey(assetPath)) { return; }
            CachedAssets.Add(assetPath, new ContentInfo<T>(assetPath));
        }

        #endregion

        public Exception exception { get; set; }
    }
}
