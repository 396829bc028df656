// Stand-in for the Newtonsoft.Json that Unity's editor ships as Unity.Plastic.Newtonsoft.Json: hands on to the package.
namespace Unity.Plastic.Newtonsoft.Json
{
    public static class JsonConvert
    {
        public static string ToString(string value)
        {
            return global::Newtonsoft.Json.JsonConvert.ToString(value);
        }
    }
}
