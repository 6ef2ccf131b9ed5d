using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object which is used to save settings for the access part
    /// </summary>
    [Serializable]
    public class AccessConfiguration
    {
        #region constructors
        /// <summary>
        /// Constructor which sets default properties
        /// </summary>
        public AccessConfiguration()
        {
            // New configurations start with protection off, so every user passes both checks until
            // it is enabled.
            AccessProtectionEnabled = false;
            AccessValues = new List<AccessValue>();
        }
        #endregion

        #region properties
        /// <summary>
        /// Property which activates or deactivates the access protection
        /// </summary>
        public bool AccessProtectionEnabled { get; set; }

        /// <summary>
        /// List which contains the different User@property object
        /// </summary>
        public List<AccessValue> AccessValues = new List<AccessValue>();
        #endregion

        #region public methods
        /// <summary>
        /// Public method to prove the current user
        /// </summary>
        /// <param name="ActualUser"></param>
        /// <returns></returns>
        public bool ProveUser(AccessValue ActualUser)
        {
            bool returnValue = false;
            // ActualUser must not be null, because ADName is read here before the logger's own
            // error handling applies. With protection off, every user is allowed regardless of
            // AllowView.
            Logger.Log("ProveUser", ActualUser.ADName, "[UserProve]", ActualUser);
            if (AccessProtectionEnabled)
            {
                if (ActualUser.AllowView)
                {
                    returnValue = true;
                    Logger.Log("Proved", ActualUser.ADName, "[UserProve]", ActualUser);
                }
            }
            else { returnValue = true; }
            // Access can only be denied when protection is enabled and AllowView is false.
            if (!returnValue) { Logger.Log("AccessDenied", ActualUser.ADName, "[UserProve]", ActualUser); }

            return returnValue;
        }

        /// <summary>
        /// Public method to proove the configuration state of the current user
        /// </summary>
        /// <param name="ActualUser"></param>
        /// <returns></returns>
        public bool ProveUserConfiguration(AccessValue ActualUser)
        {
            bool erg = false;
            Logger.Log("ProveUser", ActualUser.ADName, "[UserProveConfig]", ActualUser);
            // The denial entry is written inside this branch; the result matches ProveUser's
            // pattern, since disabled protection always grants access.
            if (AccessProtectionEnabled)
            {
                if (ActualUser.AllowConfig)
                {
                    erg = true;
                    Logger.Log("Proved", ActualUser.ADName, "[UserProveConfig]", ActualUser);
                }
                if (!erg) { Logger.Log("AccessDenied", ActualUser.ADName, "[UserProveConfig]", ActualUser); }
            }
            else { erg = true; }

            return erg;
        }
        #endregion

        #region subclasses
        /// <summary>
        /// User object which can be used to create access properties for this user
        /// </summary>
        [Serializable]
        public class AccessValue
        {
            /// <summary>
            /// Default contructor
            /// </summary>
            public AccessValue()
            {
                // XmlSerializer uses this constructor, so a deserialized entry shows the current
                // Windows account unless the XML holds its own ADName.
                Name = "";
                ADName = loadUserID();
            }

            /// <summary>
            /// Contructor with username als parameter
            /// </summary>
            /// <param name="name"></param>
            public AccessValue(string name)
            {
                Name = name;
                ADName = loadUserID();
            }

            /// <summary>
            /// Constructor with username and ADName
            /// </summary>
            /// <param name="name"></param>
            /// <param name="adName"></param>
            public AccessValue(string name, string adName)
            {
                // This is the only constructor that does not read the current Windows identity.
                Name = name;
                ADName = adName;
            }

            /// <summary>
            /// Property for ADName of this user
            /// </summary>
            public string ADName { get; set; }

            /// <summary>
            /// Property for name of this user
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Property for access of this user
            /// </summary>
            public bool AllowView { get; set; }

            /// <summary>
            /// Property for configuration access of this user
            /// </summary>
            public bool AllowConfig { get; set; }

            /// <summary>
            /// Private helper method to load the current ADName
            /// </summary>
            /// <returns></returns>
            private string loadUserID()
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).Identity.Name;
            }

        }
        #endregion

    }
}
