using System;

namespace SolutionCenter
{
    /// <summary>
    /// Configuration of one tool: its button, its optional documentation button and their calls
    /// </summary>
    [Serializable]
    public class ToolConfig
    {
        #region constructors
        /// <summary>
        /// Constructor which sets default properties
        /// </summary>
        public ToolConfig()
        {
            ID = 0;
            Name = "neues Tool";
            Breite = 120;
            Hoehe = 60;
            HoeheInfo = 30;
            Tooltip = "";
            TooltipVisible = false;
            HintergrundFarbe = "#00008B";
            SchriftFarbe = "#FFFFFF";
            Rahmenfarbe = "#000000";
            HoverFarbe = "#4169E1";
            HoverFarbeInfo = "#3CB371";
            NameInfo = "";
            DokuButtonSichtbar = false;
            HintergrundFarbeInfo = "#008000";
            SchriftFarbeInfo = "#FFFFFF";
            RahmenfarbeInfo = "#000000";
            Aufruf = "";
            AufrufInfo = "";
        }
        #endregion

        #region properties
        /// <summary>
        /// Property for the ID, the buttons are sorted by it
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Property for the name, shown on the button
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property for the width of the buttons
        /// </summary>
        public int Breite { get; set; }

        /// <summary>
        /// Property for the height of the tool button
        /// </summary>
        public int Hoehe { get; set; }

        /// <summary>
        /// Property for the height of the documentation button
        /// </summary>
        public int HoeheInfo { get; set; }

        /// <summary>
        /// Property for the tooltip of the tool button
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        /// Property which shows or hides the tooltip
        /// </summary>
        public bool TooltipVisible { get; set; }

        /// <summary>
        /// Property for the background color of the tool button (HTML color)
        /// </summary>
        public string HintergrundFarbe { get; set; }

        /// <summary>
        /// Property for the font color of the tool button (HTML color)
        /// </summary>
        public string SchriftFarbe { get; set; }

        /// <summary>
        /// Property for the border color of the tool button (HTML color)
        /// </summary>
        public string Rahmenfarbe { get; set; }

        /// <summary>
        /// Property for the hover color of the tool button (HTML color)
        /// </summary>
        public string HoverFarbe { get; set; }

        /// <summary>
        /// Property for the hover color of the documentation button (HTML color)
        /// </summary>
        public string HoverFarbeInfo { get; set; }

        /// <summary>
        /// Property for the name of the documentation button, "Doku" if empty
        /// </summary>
        public string NameInfo { get; set; }

        /// <summary>
        /// Property which shows or hides the documentation button
        /// </summary>
        public bool DokuButtonSichtbar { get; set; }

        /// <summary>
        /// Property for the background color of the documentation button (HTML color)
        /// </summary>
        public string HintergrundFarbeInfo { get; set; }

        /// <summary>
        /// Property for the font color of the documentation button (HTML color)
        /// </summary>
        public string SchriftFarbeInfo { get; set; }

        /// <summary>
        /// Property for the border color of the documentation button (HTML color)
        /// </summary>
        public string RahmenfarbeInfo { get; set; }

        /// <summary>
        /// Property for the call of the tool button: program, folder or web address, with %Server% and %Zwischenspeicher%
        /// </summary>
        public string Aufruf { get; set; }

        /// <summary>
        /// Property for the call of the documentation button
        /// </summary>
        public string AufrufInfo { get; set; }
        #endregion
    }
}
