/*
 * An XML-serializable tree of groups: each group element has id, t and name attributes and nests
 * its children under groups. The parameterless constructor passes empty strings and 0, so Children
 * starts as an empty list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelveRio.Core.SceneManagement
{
    [XmlType("group")]
    public class SceneObjectGroup
    {
        public SceneObjectGroup() : this(string.Empty, string.Empty, 0) { }

        public SceneObjectGroup(string id, string name, int t)
        {
            this.Id = id;
            this.type = t;
            this.Name = name;
            this.Children = new List<SceneObjectGroup>();
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("t")]
        public int type { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlArray("groups")]
        public List<SceneObjectGroup> Children { get; set; }
    }
}
