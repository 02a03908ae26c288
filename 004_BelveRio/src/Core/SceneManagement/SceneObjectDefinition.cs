using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace BelveRio.Core.SceneManagement
{
    /// <summary>
    /// A Basic Scene Item should contain all of the information needed to reconstruct an item, in a format that is able to be serialized into a
    /// scene definition.
    /// </summary>
    public class SceneObjectDefinition
    {
        //In designing this class, we seek to foreclose any danger that 
        //deserialization could be exploited to execute harmful code.

        private static List<String> AllowedNodeNames =
            new List<string>(new String[] {
                "Camera", 
                "SceneObjectDefinition" 
            });

        /// <summary>
        /// Starting at the empty string, not null, keeps HasId false for an object built with no
        /// id.
        /// </summary>
        string _id = String.Empty;

        /// <summary>
        /// Derived from Id, so it is left out of the XML to avoid writing a value that could
        /// disagree with Id on reload.
        /// </summary>
        [XmlIgnore]
        public bool HasId { get { return !String.IsNullOrEmpty(_id); } }

        public string Id { get { return _id; } set { this._id = value; } }
        public String Name { get; set; }
        public SceneObjectTypes Type { get; set; }
        public String AssetPath { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        public Vector3 Scale { get; set; }

        public Vector3 ExtensionVector1 { get; set; }
        public Vector3 ExtensionVector2 { get; set; }
        public string ExtensionString { get; set; }

        /// <summary>
        /// The id is stored without any check; passing null or the empty string leaves HasId false.
        /// </summary>
        public SceneObjectDefinition(string id, string name, SceneObjectTypes type, String path, Vector3 pos, Quaternion rot, Vector3 scale)
        {
            this.Name = name;
            this.Type = type;
            this.AssetPath = path;
            this.Position = pos;
            this.Rotation = rot;
            this.Scale = scale;
            this._id = id;
            this.ExtensionString = string.Empty;
        }
        /// <summary>
        /// The parameterless form is needed by XML deserialization; it gives identity rotation and
        /// unit scale so an object whose XML omits them is neither rotated nor collapsed to zero
        /// size.
        /// </summary>
        public SceneObjectDefinition()
            : this(string.Empty, string.Empty, SceneObjectTypes.NotSet,
                                        String.Empty, Vector3.Zero, Quaternion.Identity, Vector3.One)
        {
        }


    }

}
