using System;
using System.Xml.Serialization;

namespace Gpx
{
    // The GPX track formats that GpxLinkLogic reads with XmlSerializer (GPX 1.1, then GPX 1.0),
    // with the elements and attributes it reads: waypoints and track points with lat, lon, time
    // and name. Other elements of a file are skipped by the serializer.

    /// <summary>GPX 1.1 document (root element gpx).</summary>
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/1", IsNullable = false)]
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class gpxType
    {
        [XmlElement("wpt")]
        public wptType[] wpt { get; set; }

        [XmlElement("trk")]
        public trkType[] trk { get; set; }
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class wptType
    {
        [XmlAttribute]
        public decimal lat { get; set; }

        [XmlAttribute]
        public decimal lon { get; set; }

        public DateTime time { get; set; }

        public string name { get; set; }
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trkType
    {
        [XmlElement("trkseg")]
        public trksegType[] trkseg { get; set; }
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trksegType
    {
        [XmlElement("trkpt")]
        public wptType[] trkpt { get; set; }
    }

    /// <summary>GPX 1.0 document: a track's trkseg is read as the list of its points.</summary>
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/0", IsNullable = false)]
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpx
    {
        [XmlElement("wpt")]
        public gpxWpt[] wpt { get; set; }

        [XmlElement("trk")]
        public gpxTrk[] trk { get; set; }
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxWpt
    {
        [XmlAttribute]
        public decimal lat { get; set; }

        [XmlAttribute]
        public decimal lon { get; set; }

        public DateTime time { get; set; }

        public string name { get; set; }
    }

    [XmlType(Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxTrk
    {
        [XmlArray("trkseg")]
        [XmlArrayItem("trkpt")]
        public gpxWpt[] trkseg { get; set; }
    }
}
