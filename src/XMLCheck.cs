/*
 * Loads server.xml from a fixed Tomcat directory, takes the root Server element, and for each
 * Listener child compares its className attribute with a listener class name. Any exception along
 * the way, such as a missing file or attribute, is caught and ignored.
 */
using System;
using System.Xml;

namespace InstallVerification
{
    public class XMLCheck
    {
        public static void Temp()
        {
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.Load(@"D:\apache-tomcat-8.0.43\conf\server.xml");

                XmlNodeList nodeList = xdoc.SelectNodes("/Server");
                foreach (XmlNode node in nodeList[0].ChildNodes)
                {
                    if (node.Name.Equals("Listener"))
                    {
                        XmlAttribute attribute = node.Attributes["className"];
                        attribute.Value.Equals("org.apache.catalina.core.JasperListener");
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
