// Stands in for Save Game Free's serializers (JSON, XML and binary).
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;
using Newtonsoft.Json;

namespace BayatGames.SaveGameFree.Serializers
{
    public interface ISaveGameSerializer
    {
        void Serialize<T>(T obj, Stream stream, Encoding encoding);
        T Deserialize<T>(Stream stream, Encoding encoding);
    }

    // Public fields, as Unity serializes them; loaded lists and arrays replace the defaults.
    public class SaveGameJsonSerializer : ISaveGameSerializer
    {
        internal static readonly JsonSerializer Json = JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });

        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using (var writer = new StreamWriter(stream, encoding, 1024, true))
                Json.Serialize(writer, obj, typeof(T));
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new StreamReader(stream, encoding))
                return (T)Json.Deserialize(reader, typeof(T));
        }
    }

    // XML of the data contract; loading builds fresh objects, so lists are not appended to defaults.
    public class SaveGameXmlSerializer : ISaveGameSerializer
    {
        /// <summary>
        /// The stub writes with DataContractSerializer, while Save Game Free's XML serializer uses
        /// XmlSerializer, so element names and which members are saved can differ.
        /// </summary>
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = encoding, CloseOutput = false }))
                new DataContractSerializer(typeof(T)).WriteObject(writer, obj);
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = XmlReader.Create(new StreamReader(stream, encoding)))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }
    }

    // BSON, a binary form of the same fields.
    public class SaveGameBinarySerializer : ISaveGameSerializer
    {
#pragma warning disable CS0618 // Newtonsoft's built-in BSON reader/writer
        /// <summary>
        /// The stub writes BSON, while Save Game Free's binary serializer uses BinaryFormatter, so
        /// neither can read the other's files.
        /// </summary>
        public void Serialize<T>(T obj, Stream stream, Encoding encoding)
        {
            using (var writer = new Newtonsoft.Json.Bson.BsonWriter(stream) { CloseOutput = false })
                SaveGameJsonSerializer.Json.Serialize(writer, obj, typeof(T));
        }

        public T Deserialize<T>(Stream stream, Encoding encoding)
        {
            using (var reader = new Newtonsoft.Json.Bson.BsonReader(stream))
                return (T)SaveGameJsonSerializer.Json.Deserialize(reader, typeof(T));
        }
#pragma warning restore CS0618
    }
}
