/*
 * Converts objects to and from XML with XmlSerializer, either in memory to make a deep copy or
 * through a file on disk.
 */
using System.IO;
using System.Xml.Serialization;

namespace AutoScale.Business.Converts
{
    /// <summary>
    /// Xml转换
    /// </summary>
    public class XMLConvert
    {
        /// <summary>
        /// 深表复制
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            // The copy is a full serialize and deserialize round trip, so T needs a public
            // parameterless constructor, and only public read-write members carry over.
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                //序列化成流
                XmlSerializer bf = new XmlSerializer(typeof(T));
                bf.Serialize(ms, obj);
                // Rewinds to the start; without this, Deserialize would read from the end of the
                // stream and fail.
                ms.Seek(0, SeekOrigin.Begin);
                //反序列化成对象
                retval = bf.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// 类的对象转换到XML文件
        /// </summary>
        //泛型
        public static void ClassConvertXMLFile<T>(T obj, string Path)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));

            // FileMode.Create overwrites any existing file at Path.
            Stream stream = new FileStream(Path, FileMode.Create);
            ser.Serialize(stream, obj);
            stream.Close();
        }

        /// <summary>
        /// Xml文件转换到类的对象
        /// </summary>
        //泛型
        public static T XMLFileConvertClass<T>(string Path)
        {
            XmlSerializer ser = new XmlSerializer(typeof(T));

            string filePath = Path;
            // FileMode.Open throws if no file exists at Path.
            using (FileStream fs = new FileStream(filePath, FileMode.Open))
            {
                return (T)ser.Deserialize(fs);
            }
        }
    }
}
