// Stand-in for Org.Json (org.json JSONObject/JSONException) over Json.NET.
using System;
using Newtonsoft.Json.Linq;

namespace Org.Json
{
    public class JSONException : Java.Lang.Exception
    {
        public JSONException(string message) : base(message)
        {
        }
    }

    public class JSONObject : Java.Lang.Object
    {
        private readonly JObject datos;

        public JSONObject()
        {
            datos = new JObject();
        }

        public JSONObject(string json)
        {
            try
            {
                datos = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                throw new JSONException(ex.Message);
            }
        }

        private JSONObject(JObject datos)
        {
            this.datos = datos;
        }

        public JSONObject Put(string name, object value)
        {
            if (name == null)
            {
                throw new JSONException("Names must be non-null");
            }
            // A null value is stored as a JSON null here, whereas org.json's put with null removes
            // the key, so ToString output differs.
            datos[name] = value is JSONObject json ? json.datos : value == null ? JValue.CreateNull() : JToken.FromObject(value);
            return this;
        }

        public object Get(string name)
        {
            var valor = Opt(name);
            if (valor == null)
            {
                throw new JSONException("No value for " + name);
            }
            return valor;
        }

        public object Opt(string name)
        {
            if (!datos.TryGetValue(name, out var token) || token.Type == JTokenType.Null)
            {
                return null;
            }
            if (token is JObject objeto)
            {
                return new JSONObject(objeto);
            }
            return token is JValue valor ? valor.Value : token.ToString(Newtonsoft.Json.Formatting.None);
        }

        public override string ToString() => datos.ToString(Newtonsoft.Json.Formatting.None);
    }
}
