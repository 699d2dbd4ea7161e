using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.IO;
using System.Windows.Messaging;
using Microsoft.Phone.Tasks;

namespace TopSpeeches
{
    public class Utilities
    {
        /// <summary>
        /// Yields each element named matchName, one at a time, without loading the whole document.
        /// The body runs lazily, so file and parse errors surface during enumeration, inside the
        /// callers' try blocks.
        /// </summary>
        public static IEnumerable<XElement> SimpleStreamAxis(string inputUrl, string matchName)
        {
            using (XmlReader reader = XmlReader.Create(inputUrl))
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ReadFrom leaves the reader on the node after the element, which may be
                        // the next match, so it is tested here before the loop reads on.
                        while (reader.NodeType == XmlNodeType.Element && reader.Name == matchName)
                        {
                            // ReadFrom consumes the whole element including children, so a
                            // matchName element nested inside another match is returned only as
                            // part of its parent.
                            XElement el = XNode.ReadFrom(reader) as XElement;
                            if (el != null)
                                yield return el;
                        }
                    }
                }
                reader.Close();
            }
        }

    }
}
