using System;
using System.Xml.Serialization;

namespace BelveRio.Core.Sound
{
    /// <summary>
    /// One change applied to a named cue; the constructors all set Type, CueName and Value
    /// together.
    /// </summary>
    public class SoundChange
    {
        //XNA XML serialization cannot deserialize HybridEffects without an initialized
        //XNA content pipeline. Using enum for now.

        public SoundChange(SoundChangeType type, string name) : this (type, name, 0f)
        {
        }

        /// <summary>
        /// Value is stored as given; the two-argument form passes 0.
        /// </summary>
        public SoundChange(SoundChangeType type, string name, float val)
        {
            this.Type = type;
            this.CueName = name;
            this.Value = val;
        }

        /// <summary>
        /// Required for XML deserialization; fields missing from the XML keep these defaults.
        /// </summary>
        public SoundChange()
        {
            Type = SoundChangeType.AddActiveLoop;
            CueName = string.Empty;
            Value = 0f;
        }

        public SoundChangeType Type { get; set; }
        public string CueName { get; set; }
        public float Value { get; set; }
    }
}
