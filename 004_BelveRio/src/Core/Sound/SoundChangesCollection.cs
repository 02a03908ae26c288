/*
 * Groups SoundChange entries under a name, serialized as XML type changeGroup with the name as an
 * attribute; construction starts with an empty name and list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelveRio.Core.Sound
{
    [XmlType("changeGroup")]
    public class SoundChangesCollection
    {
        public SoundChangesCollection()
        {
            this.Name = string.Empty;
            this.Changes = new List<SoundChange>();
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        public List<SoundChange> Changes {get; set; }
    }
}
