/*
 * Describes a camera path as an XML-serializable list of CameraState key points, with a loop flag,
 * a total duration in seconds and a follow-player flag, under the root element
 * CameraPathDefinition. Path length is measured along straight segments between the positions of
 * neighbouring key points, and can optionally start from a given position. Clone copies the
 * settings and rebuilds each key point into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace BelveRio.Core.Camera
{
    [XmlRoot("CameraPathDefinition")]
    public class CameraManPath
    {
        [XmlIgnore]
        float assumedFramesPerSecond = 60f;

        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("loop")]
        public bool Loop { get; set; }
        [XmlAttribute("Duration")]
        public float TotalPathCompleteTime { get; set; }
        [XmlAttribute("follow")]
        public bool FollowPlayer { get; set; }
        [XmlElement("CamStates")]
        public List<CameraState> KeyPoints { get; set; }

        public CameraManPath()
        {
            KeyPoints = new List<CameraState>();
            Loop = false;
            TotalPathCompleteTime = 2f;
            FollowPlayer = false;
            Name = string.Empty;
        }

        public CameraManPath(string name, bool followPlayer, float durationInSeconds, bool loop, CameraState firstState)
        {
            KeyPoints = new List<CameraState>();

            // A first state whose Position and Target are both Vector3.Zero counts as empty and is
            // not added, so the path then starts with no key points.
            if (!CameraState.IsEmpty(ref firstState))
                KeyPoints.Add(firstState);

            Loop = loop;
            TotalPathCompleteTime = durationInSeconds;
            FollowPlayer = followPlayer;
            Name = name;

        }

        public float GetTotalPathDistance()
        {
            // Guards against indexing KeyPoints[0] on an empty list.
            if (KeyPoints.Count < 1)
                return 0f;

            return GetTotalPathDistance(KeyPoints[0].Position);
        }

        /// <summary>
        /// Adds the straight-line gap from startPos to the first key point, then each gap between
        /// neighbours; with points (0,0,0) and (3,4,0) and startPos (0,0,-2), the result is 2 + 5 =
        /// 7. Loop is not consulted, so no closing segment is added.
        /// </summary>
        public float GetTotalPathDistance(Vector3 startPos)
        {

            if (KeyPoints.Count < 1)
                return 0f;

            float distance = 0f;

            distance += Vector3.Distance(startPos, KeyPoints[0].Position);

            for (int i = 0; i < KeyPoints.Count; i++)
            {
                if (i + 1 < KeyPoints.Count)
                    distance += Vector3.Distance(KeyPoints[i].Position, KeyPoints[i + 1].Position);
            }

            return distance;
        }

        /// <summary>
        /// Key points are rebuilt through Build with their own duration.
        /// </summary>
        public object Clone()
        {
            CameraManPath newPath = new CameraManPath();

            newPath.Id = this.Id;
            newPath.Loop = this.Loop;
            newPath.Name = this.Name;
            newPath.TotalPathCompleteTime = this.TotalPathCompleteTime;
            newPath.FollowPlayer = this.FollowPlayer;

            foreach (CameraState st in this.KeyPoints)
                newPath.KeyPoints.Add(CameraState.Build(st.Position, st.Target, st.Duration));

            return newPath;
        }

    }
}
