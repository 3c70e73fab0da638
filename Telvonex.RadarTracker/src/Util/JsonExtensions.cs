/*
 * Deserializes a JSON string. Null or empty input and malformed JSON, which is logged, both return
 * default(TData). Exception types other than JsonException still propagate.
 */
using Newtonsoft.Json;
using Telvonex.LoggerRegistryConfig;

namespace Telvonex.RadarTracker.Util
{
  public static class JsonExtensions
  {
    public static TData FromJson<TData>(this string json)
    {
      if (string.IsNullOrEmpty(json)) return default(TData);
      try
      {
        return JsonConvert.DeserializeObject<TData>(json);
      }
      catch (JsonException ex)
      {
        Log.Error("Json deserialize exception " + ex.Message);
        return default(TData);
      }
    }
  }
}
