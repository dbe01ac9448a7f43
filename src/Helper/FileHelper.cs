/*
 * Deserializes a byte array with BinaryFormatter and casts the result to T. A mismatched type
 * throws InvalidCastException after the stream is closed.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZALNENOR.AssetProtection.Helper {
  internal class FileHelper {
    public static T Load<T>( byte[] _Bytes ) {
      var var_MemoryStream = new MemoryStream( _Bytes );
      var var_BinaryFormatter = new BinaryFormatter();
      object var_Obj = var_BinaryFormatter.Deserialize(var_MemoryStream);
      var_MemoryStream.Close();
      return (T) var_Obj;
    }
  }
}
