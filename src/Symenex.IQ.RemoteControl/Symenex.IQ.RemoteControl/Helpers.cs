using System.Collections.Generic;
using System.Xml;

namespace Symenex.Ribbon.Common {
    public static class Helpers {
        #region METHODS

        /// <summary>
        ///   Function to get every node with the given name at any depth below the given node
        /// </summary>
        /// <param name="xmlNodeParent"> Node to search below, null when the ribbon has no root element </param>
        /// <param name="stringNodeName"> Name of the nodes to get </param>
        /// <returns> The nodes found, in document order </returns>
        public static List<XmlNode> GetNodes(XmlNode xmlNodeParent, string stringNodeName) {
            var returnValue = new List<XmlNode>();
            // Gives an empty list rather than throwing when there is no root.
            if (xmlNodeParent == null) return returnValue;
            // descendant:: searches every depth but skips the parent itself; the name goes into
            // the XPath as is, so it must be a plain node name.
            foreach (XmlNode xmlNode in xmlNodeParent.SelectNodes("descendant::" + stringNodeName))
                returnValue.Add(xmlNode);
            return returnValue;
        }

        #endregion METHODS
    }
}
