/*
 * Holds a list of Mesure records and round-trips it as XML: Save writes the whole object to a
 * file, Load reads one back from a file, and LoadFromText reads one from a string. All three build
 * an XmlSerializer for Data_reader_write, so element names come from the attributes on this class
 * and on Mesure.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class Data_reader_write {

    [XmlArray("Liste_Mesure")]
    public List<Mesure> multiple_you = new List<Mesure>();

    /// <summary>
    /// Both branches open the file with append false, so an existing file is truncated and fully
    /// rewritten and a missing one is created, always as UTF-8.
    /// </summary>
    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(Data_reader_write));
        if (!existornot(path))
        {
            Encoding textEncoding = Encoding.GetEncoding("UTF-8");
            using (StreamWriter stream = new StreamWriter(path, false, textEncoding)) //create you
            {
                serializer.Serialize(stream, this);
            }
        }
        else
        {
            Encoding textEncoding = Encoding.GetEncoding("UTF-8");
            using (StreamWriter stream = new StreamWriter(path, false, textEncoding)) //save you
            {
                serializer.Serialize(stream, this);
            }
        }

    }

    public static Data_reader_write Load(string path)
    {

        var serializer = new XmlSerializer(typeof(Data_reader_write));
        Encoding textEncoding = Encoding.GetEncoding("UTF-8");
        // detectEncodingFromByteOrderMarks is false, so the text is decoded as UTF-8 whatever byte
        // order mark it carries.
        using (StreamReader stream = new StreamReader(path, textEncoding, false)) // create & read you
        using (XmlReader xmlReader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
            return serializer.Deserialize(xmlReader) as Data_reader_write;
        }

    }

    public static Data_reader_write LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(Data_reader_write));
        using (var reader = new StringReader(text))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
            return serializer.Deserialize(xmlReader) as Data_reader_write;
        }
    }

    public static bool existornot(string path)
    {
        if (File.Exists(path))
        {
            return true;
        }
        return false;
    }
}
