/*
 * Same file and string round-trip as Data_reader_write, but for a list of CartoMoteur objects
 * under the root element Data_reader_write_Carto and the array element Liste_Carto. Load also logs
 * the path and two progress markers to the Unity console. existornot only wraps File.Exists.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[XmlRoot("Data_reader_write_Carto")]
public class Data_reader_write_Carto
{

    [XmlArray("Liste_Carto")]
    public List<CartoMoteur> multiple_you = new List<CartoMoteur>();

    /// <summary>
    /// The file is opened with append false on either branch, so saving replaces any earlier list
    /// in it rather than merging, and the UTF-8 text is written from scratch.
    /// </summary>
    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(Data_reader_write_Carto));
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

    public static Data_reader_write_Carto Load(string path)
    {
        var serializer = new XmlSerializer(typeof(Data_reader_write_Carto));

        Encoding textEncoding = Encoding.GetEncoding("UTF-8");
        Debug.Log(path);
        using (StreamReader stream = new StreamReader(path, textEncoding, false)) // create & read you
        {
            Debug.Log("[Data_reader_write_Carto] : using 1");
            Data_reader_write_Carto deserialize;
            // XmlReaderSettings.CloseInput defaults to false, so disposing this reader leaves the
            // StreamReader to the outer using; any DOCTYPE is ignored and no external resource is
            // resolved.
            using (XmlReader xmlReader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                deserialize = serializer.Deserialize(xmlReader) as Data_reader_write_Carto;
            }
            Debug.Log("[Data_reader_write_Carto] : using 2");
            Debug.Log("[Data_reader_write_Carto] : ended");
            // Returning inside the outer using still disposes the StreamReader; a document that
            // does not match throws from Deserialize before this line is reached.
            return deserialize;
        }
    }

    public static Data_reader_write_Carto LoadFromText(string text)
    {
        var serializer = new XmlSerializer(typeof(Data_reader_write_Carto));
        using (var reader = new StringReader(text))
        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
            return serializer.Deserialize(xmlReader) as Data_reader_write_Carto;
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
