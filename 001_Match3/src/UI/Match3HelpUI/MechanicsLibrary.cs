using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Match3HelpUI
{
    /// <summary>The match-3 mechanics the help window can show: icon, help animation and description of each.</summary>
    public class MechanicsLibrary : ScriptableObject
    {
        public List<TechnicData> List = new List<TechnicData>();

        public List<TechnicData> GetValidList()
        {
            return List.FindAll(data => data.Enabled);
        }

        [Serializable]
        public class TechnicData
        {
            public string Id;
            public string VisualId;
            public string DescriptionKey;
            public Sprite Icon;
            public bool Enabled = true;
        }
    }
}
