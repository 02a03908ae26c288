using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using BelveRio.Core.Sound;


namespace BelveRio.Core.SceneManagement
{
    /// <summary>
    /// One mission entry of a scene; Type is kept as free text.
    /// </summary>
    public class MissionInfo
    {
        public string Type { get; set; }
        public string MissionFilePath { get; set; }
    }

    /// <summary>
    /// Defines initial inforation for a scene that can be represented with Xml. 
    /// </summary>
    [XmlRoot("GameScene")]
    public class SceneDefinition
    {

        /// <summary>
        /// Every list except Missions is created here, so Missions stays null unless the file
        /// supplies it.
        /// </summary>
        public SceneDefinition()
        {
            this.TerrainPath = string.Empty;
            this.CameraLocation = new SceneObjectDefinition();
            this.NonCollisionModels = new List<SceneObjectDefinition>();
            this.PhysicsCollisions = new List<SceneObjectDefinition>();
            this.BillBoards = new List<SceneObjectDefinition>();
            this.Groups = new List<SceneObjectGroup>();
            // Set after creating CameraLocation; a camera element in the file replaces this object
            // and its name.
            this.CameraLocation.Name = "Camera";
            this.SoundSettings = new SceneSoundSettings();
        }

        /// <summary>
        /// List of non collideable models represented in a scene definition.
        /// </summary>
        [XmlArray("NonCollisionModels")] public List<SceneObjectDefinition> NonCollisionModels { get; set; }

        /// <summary>
        /// List of collideable models that are affected by physics and 
        /// are also represented in memory by their original bounding boxes.
        /// </summary>
        [XmlArray("PhysicsObjects")] public List<SceneObjectDefinition> PhysicsCollisions { get; set; }

        /// <summary>
        /// List of 2D sprites to be added to the scene.
        /// </summary>
        [XmlArray("Billboards")] public List<SceneObjectDefinition> BillBoards { get; set; }

        /// <summary>
        /// Sound settings are never null after construction, but a file can still replace them.
        /// </summary>
        [XmlElement("Sound")] public SceneSoundSettings SoundSettings { get; set;  }


        /// <summary>
        /// Location and spatial information for the camara in the scene.
        /// </summary>
        [XmlElement("Camera")] public SceneObjectDefinition CameraLocation { get; set; }

        [XmlAttribute("TerrainPath")] public string TerrainPath { get; set; }
        /// <summary>
        /// Left at zero when the attribute is absent.
        /// </summary>
        [XmlAttribute("TerrainScale")] public float TerrainScale { get; set; }

        [XmlAttribute("SkyboxPath")] public string SkyboxPath { get; set; }

        [XmlArray("Missions")] public List<MissionInfo> Missions { get; set; }

        [XmlArray("Groups")] public List<SceneObjectGroup> Groups { get; set; }

        
    }
}
