/*
 * The application's root: its registered modules (the route simulation and the download of a
 * route's data) and the 3D display, which keeps each group of nodes and which nodes it shows.
 * CoroutineObject is the object on which coroutines run; IMenu is what a sheet implements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UtilsLib
{
    /// <summary>
    /// Modules are stored as plain objects and found by type, so every caller that asks for a type
    /// gets the same instance.
    /// </summary>
    public class BaseApplication
    {
        /// <summary>
        /// Each constructor call sets it. Until one runs it is null, and GetModule then throws a
        /// NullReferenceException.
        /// </summary>
        static BaseApplication instance;
        readonly List<object> modules = new List<object>();
        public Disp3D Disp3D { get; } = new Disp3D();

        /// <summary>
        /// The application built last is the one that GetInstance returns.
        /// </summary>
        public BaseApplication(params object[] pModules)
        {
            modules.AddRange(pModules);
            instance = this;
        }

        public static BaseApplication GetInstance()
        {
            return instance;
        }

        public static bool GetModule<T>(out T pModule)
        {
            // OfType also matches subclasses. With several matches, the one passed first to the
            // constructor wins; with none, pModule keeps its default and the method returns false.
            pModule = instance.modules.OfType<T>().FirstOrDefault();
            return pModule != null;
        }
    }

    public class Disp3D
    {
        public Dictionary<string, List<DataNode>> Groups { get; } = new Dictionary<string, List<DataNode>>();
        /// <summary>
        /// Shown is a set, so a node shown twice is hidden by a single HideData call.
        /// </summary>
        public HashSet<DataNode> Shown { get; } = new HashSet<DataNode>();

        public void AddGroup(string pName, List<DataNode> pNodes)
        {
            // The indexer replaces any group already under that name instead of throwing.
            Groups[pName] = pNodes;
        }

        public void ShowData(List<DataNode> pNodes, string pGroup)
        {
            Shown.UnionWith(pNodes);
        }

        public void HideData(List<DataNode> pNodes, string pGroup)
        {
            Shown.ExceptWith(pNodes);
        }

        public void RemoveGroup(string pName, List<DataNode> pNodes)
        {
            Groups.Remove(pName);
        }
    }

    public class SimulationModule
    {
        public DataNode Track { get; private set; }

        public void SetTrack(DataNode pNode)
        {
            Track = pNode;
        }

        public void UnsetTrack(DataNode pNode)
        {
            // The track is cleared only when the caller's node is still the current one. A sheet
            // that closes after another has set its own track leaves that track in place;
            // UnsetData works the same way.
            if (Track == pNode)
                Track = null;
        }
    }

    public class DownloadModule
    {
        public bool Active { get; private set; }
        public DataNode Data { get; private set; }

        public void Activate()
        {
            Active = true;
        }

        public void SetData(DataNode pNode)
        {
            Data = pNode;
        }

        public void UnsetData(DataNode pNode)
        {
            if (Data == pNode)
                Data = null;
        }
    }

    public class CoroutineObject : MonoBehaviour
    {
        static CoroutineObject instance;

        public static CoroutineObject GetInstance()
        {
            // Creates the object on the first call and returns that same one afterwards.
            return instance ??= new GameObject("CoroutineObject").AddComponent<CoroutineObject>();
        }
    }

    /// <summary>
    /// Program calls Init first, then starts OnOpen and later OnClose as coroutines on
    /// CoroutineObject.
    /// </summary>
    public interface IMenu<TStyle, TData> where TStyle : InfosEnum where TData : InfosEnum
    {
        DataNode CurrentData { get; set; }
        RectTransform RectTr { get; set; }
        bool IsPopup { get; }
        bool IsSelected { get; set; }
        void Init(DataNode pData, Transform pParent, Style pStyle);
        void Select(DataNode pNode);
        void Deselect(DataNode pNode);
        IEnumerator OnOpen();
        IEnumerator OnClose();
    }
}
