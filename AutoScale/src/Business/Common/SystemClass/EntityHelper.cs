using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace AutoScale.Business.Common.SystemClass
{
    /// <summary>
    /// 实体保存: writes a [Serializable] object (the scheduling queue, the work commands) to a .dat
    /// file and reads it back, so a station can restore its queue after an abnormal stop.
    /// </summary>
    public class EntityHelper
    {
        /// <summary>
        /// Serializes entity to path, replacing the file.
        /// </summary>
        public void SaveEntity(object entity, string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                new BinaryFormatter().Serialize(fs, entity);
            }
        }

        /// <summary>
        /// Reads the object saved at path; a missing file throws FileNotFoundException.
        /// </summary>
        public object GetEntity(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return new BinaryFormatter().Deserialize(fs);
            }
        }
    }
}
