/*
 * Maps the XML root element Data, whose repeated Ship children become the Ships list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Data")]
public class ShipsDataContainer
{
    [XmlElement("Ship")]
    public List<Ship> Ships { get; set; }
}
