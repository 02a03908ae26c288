/*
 * Plays a list of images one after another, each for its own duration in seconds, timed with the
 * wall clock (DateTime.Now) rather than GameTime. Images are added through AddScreen, which loads
 * the texture and sets the item's fill rectangle. Subscribers to Initializing can add images once
 * the screen is initialized. After the last image, Finished is raised and the position is rewound,
 * so the sequence starts over unless a handler moves to another screen. With no items, Finished is
 * raised on every Update.
 */
using System.Collections.Generic;
using BelveRio.Core;
using BelveRio.Core.GameComponents;
using BelveRio.Core.SpriteDrawing;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace TestGame.ScreenManagement
{
    public class FullScreenImageSequenceItem : SpriteDrawableTexture
    {
        private ScreenFillType _type;


        public enum ScreenFillType
        {
            FullScreen = 0,
            TitleSafe = 1
        }

        /// <summary>
        /// The setter replaces Rectangle with the full-screen or title-safe rectangle. The
        /// viewport-sized rectangle from the constructor lasts only until ScreenType is set.
        /// </summary>
        public ScreenFillType ScreenType
        {
            get
            {
                return _type;
            }
            set
            {
                if (value == ScreenFillType.FullScreen)
                {
                    this.Rectangle = Global2dGame.FullScreenRect;
                }

                if (value == ScreenFillType.TitleSafe)
                {
                    this.Rectangle = Global2dGame.TitleSafeRect;
                }

                _type = value;
            }
        }

        /// <summary>
        /// In seconds, compared with TimeSpan.TotalSeconds in Update.
        /// </summary>
        public double Duration { get; set; }

        public FullScreenImageSequenceItem(Texture2D texture, double duration)
            : base(texture, new Rectangle(0, 0, Global3dGame.GraphicsDevice.Viewport.Width, Global3dGame.GraphicsDevice.Viewport.Height))
        {
            Duration = duration;
        }
    }

    public class FullScreenImageSequence : GameScreenBase
    {
        /// <summary>
        /// Static, so every instance shares one value.
        /// </summary>
        public static string ScreenName { get; set; }
        public List<FullScreenImageSequenceItem> Items { get; set; }
        public Color ScreenColor { get; set; }

        /// <summary>
        /// Index of the current item; it equals Items.Count once the last item has expired.
        /// </summary>
        int inx = 0;
        TimeSpan timePassed;
        DateTime start;
        FullScreenImageSequenceItem currentItem;

        public event EventHandler Finished;

        /// <summary>
        /// Rewinds to the first item before raising Finished, so the next Update starts the
        /// sequence again.
        /// </summary>
        void OnFinished()
        {
            inx = 0;
            currentItem = null; //force beginning

            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The name is assigned after the base constructor, which receives an empty string.
        /// </summary>
        public FullScreenImageSequence() : base(Global3dGame.Game, string.Empty)
        {
            this.Name = "FullScreenImageSequence";
            Items = new List<FullScreenImageSequenceItem>();
            FadeOnShow = false;
        }

        SpriteBatch spriteBatch;


        public void AddScreen(string texturePath, double duration)
        {

            AddScreen(texturePath, duration, FullScreenImageSequenceItem.ScreenFillType.FullScreen);
        }
        public void AddScreen(string texturePath, double duration, FullScreenImageSequenceItem.ScreenFillType fillType)
        {
            // The texture is loaded right away, when AddScreen is called rather than when the item
            // is shown.
            ContentInfo<Texture2D> tex = new ContentInfo<Texture2D>(texturePath);

            Items.Add(new FullScreenImageSequenceItem(tex.Asset, duration) { ScreenType = fillType });

        }

        public override void Initialize()
        {
            spriteBatch = new SpriteBatch(Global3dGame.GraphicsDevice);

            base.Initialize();

            // Raised after base initialization, so handlers can fill Items before the first
            // Update.
            OnInitializing();
        }

        public event EventHandler Initializing;


        void OnInitializing()
        {
            if (Initializing != null)
            {
                Initializing(this, EventArgs.Empty);
            }
        }

        public void GetCurrent()
        {

        }

        void NextItem()
        {
            // Past the end, currentItem and start keep their old values. The next Update sees inx
            // equal to Count and raises Finished.
            if (Items.Count <= inx)
            {
                return;
            }

            currentItem = Items[inx];
            start = DateTime.Now;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (Items.Count <= inx)
            {
                OnFinished();
                return;
            }

            if (currentItem == null)
            {
                NextItem();
            }

            // Wall-clock time: with a Duration of 2.5, the item advances on the first Update after
            // more than 2.5 seconds have passed.
            timePassed = DateTime.Now - start;

            if (timePassed.TotalSeconds > currentItem.Duration)
            {
                inx++;
                // After the last item, NextItem changes nothing, so the last image stays on screen
                // until the next Update finishes the sequence.
                NextItem();
            }

        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Cleared to ScreenColor, which shows around title-safe items.
            Global3dGame.GraphicsDevice.Clear(ScreenColor);

            if (currentItem != null)
            {
                spriteBatch.Begin();
                currentItem.Draw(gameTime, spriteBatch);
                spriteBatch.End();
            }
        }
        
    }
}
