/*
 * The app's data: nodes read from the data file (name, url, content, modules, origin, children and,
 * for a route, its points as [latitude, longitude, altitude]), found by url through DataManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

namespace UtilsLib
{
    public class DataNode
    {
        public string Name { get; }
        public string Url { get; }
        public JSONNode JSONNode { get; }
        public JSONNode ContentNode => JSONNode["content"];
        public JSONNode ModulesNode => JSONNode["modules"];
        public List<DataNode> Children { get; } = new List<DataNode>();
        /// <summary>
        /// The node's object on the map: a Track when the node has points, else null.
        /// </summary>
        public object MapObject { get; }

        public DataNode(JSONNode pNode)
        {
            JSONNode = pNode;
            Name = pNode["name"];
            Url = pNode["url"];
            if (pNode["points"] != null)
                MapObject = new Track(pNode["points"]);
        }
    }

    public class DataManager
    {
        static DataManager instance;
        readonly Dictionary<string, DataNode> nodes = new Dictionary<string, DataNode>();

        public static DataManager GetInstance()
        {
            return instance ??= new DataManager();
        }

        /// <summary>
        /// Reads the data file: an array of dataset nodes, each with its children.
        /// </summary>
        public void Load(string pPath)
        {
            JSONNode lRoot = JSONNode.Parse(File.ReadAllText(pPath));
            for (int i = 0; i < lRoot.Count; i++)
                Add(lRoot[i]);
        }

        DataNode Add(JSONNode pNode)
        {
            DataNode lNode = new DataNode(pNode);
            nodes[lNode.Url] = lNode;
            for (int i = 0; i < pNode["children"].Count; i++)
                lNode.Children.Add(Add(pNode["children"][i]));
            return lNode;
        }

        /// <summary>
        /// Returns null when no node has that url.
        /// </summary>
        public DataNode GetNode(string pUrl)
        {
            return nodes.TryGetValue(pUrl, out DataNode lNode) ? lNode : null;
        }
    }

    public class Track
    {
        /// <summary>
        /// Length along the points in km.
        /// </summary>
        public float Distance;
        public float minAltitude;
        public float maxAltitude;
        /// <summary>
        /// Sum of the climbs between successive points, in m.
        /// </summary>
        public float CumulatedHeight_Positive;

        public Track(JSONNode pPoints)
        {
            for (int i = 0; i < pPoints.Count; i++)
            {
                float lAltitude = pPoints[i][2].AsFloat;
                minAltitude = i == 0 ? lAltitude : Math.Min(minAltitude, lAltitude);
                maxAltitude = i == 0 ? lAltitude : Math.Max(maxAltitude, lAltitude);
                if (i == 0)
                    continue;
                JSONNode lPrevious = pPoints[i - 1];
                CumulatedHeight_Positive += Math.Max(0f, lAltitude - lPrevious[2].AsFloat);
                Distance += (float)Haversine(lPrevious[0].AsDouble, lPrevious[1].AsDouble, pPoints[i][0].AsDouble, pPoints[i][1].AsDouble);
            }
        }

        static double Haversine(double pLat1, double pLon1, double pLat2, double pLon2)
        {
            double lDLat = (pLat2 - pLat1) * Math.PI / 180, lDLon = (pLon2 - pLon1) * Math.PI / 180;
            double lA = Math.Pow(Math.Sin(lDLat / 2), 2) + Math.Cos(pLat1 * Math.PI / 180) * Math.Cos(pLat2 * Math.PI / 180) * Math.Pow(Math.Sin(lDLon / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(lA));
        }
    }

    public class MediaInfo
    {
        public string Url { get; }
        public string Type { get; }
        public string Credits { get; }

        public MediaInfo(JSONNode pNode)
        {
            Url = pNode[FicheServiceBaseData.Medias_URL.Value];
            Type = pNode[FicheServiceBaseData.Medias_Type.Value];
            Credits = pNode[FicheServiceBaseData.Medias_Credits.Value];
        }
    }
}
