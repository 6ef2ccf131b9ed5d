using System;
using System.Collections.Generic;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Object which is used to save settings for the server part
    /// </summary>
    [Serializable]
    public class ServerConfiguration
    {
        #region constructors
        /// <summary>
        /// Constructor which sets default properties
        /// </summary>
        public ServerConfiguration()
        {
            // The timeout defaults to 2000 ms, that is 2 s. XmlSerializer runs this constructor
            // first, so values missing from saved XML keep these defaults.
            TimeoutInMilliseconds = 2000;
            Servers = new List<Server>();
        }
        #endregion

        #region properties
        /// <summary>
        /// Property for timeout in milliseconds
        /// </summary>
        public int TimeoutInMilliseconds { get; set; }

        /// <summary>
        /// List which contains the different Server@property object
        /// </summary>
        public List<Server> Servers = new List<Server>();
        #endregion
    }

    /// <summary>
    /// Object which contains the properties for a server
    /// </summary>
    [Serializable]
    public class Server
    {
        #region constructors
        /// <summary>
        /// Constructor which sets default properties
        /// </summary>
        public Server()
        {
            // These are placeholder values for a newly added server; nothing here keeps ID unique
            // within Servers.
            this.ID = 999;
            this.FQDN = @"ServernameMitSuffixen";
            this.Name = @"Servername";
        }
        #endregion

        #region properties
        /// <summary>
        /// Property for ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Property for Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property for FQDN (Full qualified domain name)
        /// </summary>
        public string FQDN { get; set; }
        #endregion
    }
}
