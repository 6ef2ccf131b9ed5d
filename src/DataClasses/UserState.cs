using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object for theh user state (online / offline)
    /// </summary>
    [Serializable]
    public class UserState
    {
        #region constructors
        /// <summary>
        /// Default constructor for a new userstate
        /// </summary>
        public UserState()
        {
            // Starts empty; both setters replace this list from disk before changing it.
            UserStateList = new List<UserStateValue>();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Property for the list of userstates
        /// </summary>
        public List<UserStateValue> UserStateList;

        #endregion

        #region public methods
        /// <summary>
        /// Public method to set the state for an user (configuration)
        /// </summary>
        /// <param name="ADName"></param>
        /// <param name="loggedOnConfig"></param>
        /// <returns></returns>
        public bool SetUserStateConfig(string ADName, bool loggedOnConfig)
        {
            try
            {
                // Reloads first so entries written by other instances are kept; the whole file is
                // then rewritten with the merged list.
                LoadConfig();
                bool exists = false;
                foreach (UserStateValue user in UserStateList)
                {
                    if (user.ADName == ADName) { exists = true; user.LoggedOnConfig = loggedOnConfig; break; }
                }
                // A user seen for the first time starts with the other flag set to false.
                if (!exists) { UserStateValue user = new UserStateValue(); user.ADName = ADName; user.LoggedOnConfig = loggedOnConfig; user.LoggedOnView = false; UserStateList.Add(user); }
                saveUserStates();
            }
            catch (Exception)
            { }
            // Always returns true, even when loading or saving failed, because those errors are
            // swallowed above.
            return true;
        }

        /// <summary>
        /// Public method to set the state for an user (Tool)
        /// </summary>
        /// <param name="ADName"></param>
        /// <param name="loggedOnView"></param>
        /// <returns></returns>
        public bool SetUserStateTool(string ADName, bool loggedOnView)
        {
            try
            {
                LoadConfig();
                bool exists = false;
                foreach (UserStateValue user in UserStateList)
                {
                    if (user.ADName == ADName) { exists = true; user.LoggedOnView = loggedOnView;  break;}
                }
                if (!exists) { UserStateValue user = new UserStateValue(); user.ADName = ADName; user.LoggedOnConfig = false; user.LoggedOnView = loggedOnView; UserStateList.Add(user); }
                saveUserStates();
        }
            catch (Exception)
            { }
            return true;
        }

        /// <summary>
        /// Public method to load the configuration
        /// </summary>
        public void LoadConfig()
        {
            // Replaces the in-memory list entirely, so unsaved changes are lost.
            this.UserStateList = deserializeXmlToUserStateValueList().UserStateList;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Private method to deserialize Xml Object to the UserState object
        /// </summary>
        /// <returns></returns>
        private UserState deserializeXmlToUserStateValueList()
        {
            UserState retVal = new UserState();

            XmlSerializer ser = new XmlSerializer(typeof(UserState));
            // Without a file, an empty state is returned. DTD processing is prohibited and no
            // resolver is set, so the file cannot pull in external content.
            if (File.Exists(Application.StartupPath + "\\UserStates.xml"))
            {
                using (FileStream fileStream = new FileStream(Application.StartupPath + "\\UserStates.xml", FileMode.Open))
                {
                    retVal = ser.Deserialize(XmlReader.Create(fileStream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as UserState;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Private method to save userstates to an xml
        /// </summary>
        /// <returns></returns>
        private bool saveUserStates()
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(UserState));
                // Overwrites the whole file with this instance and returns false instead of
                // throwing on failure.
                TextWriter WriteFileStream = new StreamWriter(Application.StartupPath + "\\UserStates.xml");

                ser.Serialize(WriteFileStream, this);
                WriteFileStream.Close();

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public method to reset all values of the userstates
        /// </summary>
        public void FalseAllValues()
        {
            // Clears both flags for every stored user. Unlike the setters, this method does not
            // catch a load error.
            LoadConfig();
            foreach (UserStateValue user in UserStateList)
            {
                user.LoggedOnView = false;
                user.LoggedOnConfig = false;
            }
            saveUserStates();
        }
        #endregion
    }

    /// <summary>
    /// Object for a userstate value
    /// </summary>
    [Serializable]
    public class UserStateValue
    {

        /// <summary>
        /// Propoerty ADName
        /// </summary>
        public string ADName { get; set; }

        /// <summary>
        /// Property for the state of the view
        /// </summary>
        public bool LoggedOnView { get; set; }

        /// <summary>
        /// Property for the state of the edit config
        /// </summary>
        public bool LoggedOnConfig { get; set; }
    }
}
