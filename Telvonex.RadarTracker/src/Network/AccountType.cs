using System.Xml.Serialization;

namespace Telvonex.RadarTracker.Network
{
    /// <summary>
    /// Various account types.
    /// </summary>
    public enum AccountType
    {
        /// <remarks/>
        [XmlEnum("Admin")]
        Admin,
        /// <remarks/>
        [XmlEnum("Operator")]
        Operator,
        /// <remarks/>
        [XmlEnum("OperatorPTZ")]
        OperatorPtz,
        /// <remarks/>
        [XmlEnum("Viewer")]
        Viewer,
        /// <remarks/>
        [XmlEnum("ViewerPTZ")]
        ViewerPtz
    }
}
