/*
 * Particle emitter settings that XmlSerializer stores as attributes of one element. WriteXml and
 * ReadXml share the short attribute names. Range values go out through FloatRange and Vector3Range
 * ToString and come back through their Parse, so both sides must keep the same space-separated
 * layout. BuildDefault leaves Name, ParticlesPerSecond and MaxParticles at their defaults.
 */
using System.Xml.Serialization;
using System.Xml;
using Microsoft.Xna.Framework;

namespace BelveRio.Core.ParticleSystems
{
    public class ParticleSettings : IXmlSerializable
    {
        public string Name { get; set; }
        public string Texture { get; set; }
        public FloatRange StartScale { get; set; }
        public FloatRange EndScale { get; set; }
        public Vector3Range StartPosition { get; set; }
        public Vector3Range EndPosition { get; set; }
        public float ParticlesPerSecond { get; set; }
        public float MaxParticles { get; set; }        
        public float MaxParticleAge { get; set; }     
 
   
        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // If the content node is not an element, nothing is read and every property keeps its
            // prior value.
            XmlNodeType nType = reader.MoveToContent();
            if (nType == XmlNodeType.Element)
            {
                reader.MoveToFirstAttribute();
                this.Name = reader["n"];
                this.Texture = reader["t"];
                // Parse takes space-separated numbers: "0.5 0.7" gives Min 0.5 and Max 0.7; any
                // other token count gives the zero range.
                this.StartScale = FloatRange.Parse(reader["sScale"]);
                this.EndScale = FloatRange.Parse(reader["eScale"]);
                this.StartPosition = Vector3Range.Parse(reader["sPos"]);
                this.EndPosition = Vector3Range.Parse(reader["ePos"]);
                this.ParticlesPerSecond = float.Parse(reader["pps"]);
                this.MaxParticles = float.Parse(reader["maxParticles"]);
                this.MaxParticleAge = float.Parse(reader["maxAge"]);
                // Moves past the element; WriteXml writes no child content, so the next node
                // belongs to the caller.
                reader.Read();
            }
        }

        /// <summary>
        /// XmlSerializer writes the element's start and end tags itself, so only attributes are
        /// written here.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("n", this.Name);
            writer.WriteAttributeString("t", this.Texture);
            writer.WriteAttributeString("sScale", this.StartScale.ToString());
            writer.WriteAttributeString("eScale", this.EndScale.ToString());
            writer.WriteAttributeString("sPos", this.StartPosition.ToString());
            writer.WriteAttributeString("ePos", this.EndPosition.ToString());
            writer.WriteAttributeString("pps", this.ParticlesPerSecond.ToString() );
            writer.WriteAttributeString("maxParticles", this.MaxParticles.ToString());
            writer.WriteAttributeString("maxAge", this.MaxParticleAge.ToString());
        }

        #endregion
    
        public static ParticleSettings BuildDefault()
        {
            ParticleSettings p = new ParticleSettings();

            // Min equals Max, so every start position is (0, 1.2, 0); end positions span the two
            // corners below.
            p.StartPosition = new Vector3Range( new Vector3( 0 , 1.2f , 0 ) , new Vector3( 0 , 1.2f , 0 ) );
            p.EndPosition = new Vector3Range(new Vector3(-1, -0.9f, -0.4f), new Vector3(1, -1.6f, 0.48f) );

            p.StartScale = new FloatRange(0.5f, 0.7f);
            p.EndScale = new FloatRange(0.94f, 0.97f);

            p.Texture = "textures/blood1";
            p.MaxParticleAge = 3f;

            return p;
        }
    }
}
