using System;
using System.Collections.Generic;
using System.Linq;

namespace SolutionCenter
{
    /// <summary>
    /// Configuration of one tab of the SolutionCenter (one file in Configs or UserConfigs)
    /// </summary>
    [Serializable]
    public class Config
    {
        #region constructors
        /// <summary>
        /// Constructor which sets the default configuration "Standard" without tools
        /// </summary>
        public Config()
        {
            ID = 0;
            Name = "Standard";
            HintergrundFarbe = "#C0C0C0";
            ToolConfigs = new List<ToolConfig>();
        }
        #endregion

        #region properties
        /// <summary>
        /// Property for the ID, the configurations are sorted by it
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Property for the name, shown in the toolbar
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property for the background color of the window (HTML color)
        /// </summary>
        public string HintergrundFarbe { get; set; }

        /// <summary>
        /// List which contains the tools of this configuration
        /// </summary>
        public List<ToolConfig> ToolConfigs { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// Public method to get a tool by the name of its button, with or without the prefix "Proc#" or "Doc#"
        /// </summary>
        /// <param name="name"></param>
        /// <returns>the tool, or null if no tool has this name</returns>
        public ToolConfig GetTCbyName(string name)
        {
            if (name.StartsWith("Proc#"))
            {
                name = name.Substring("Proc#".Length);
            }
            else if (name.StartsWith("Doc#"))
            {
                name = name.Substring("Doc#".Length);
            }
            return ToolConfigs.FirstOrDefault(tc => tc.Name == name);
        }
        #endregion
    }
}
