// Stand-in for the game's server: request parameters, the md5 the game signs with, and a JSON
// writer that writes exactly what LitJson's ToJson writes (compact, non-ASCII as \uXXXX), so a
// sign the game computes over a re-serialised part of a reply matches the one sent.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

namespace GameServer
{
    /// <summary>Query and form values of one request (form values win).</summary>
    public sealed class Req
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly string rawQuery;

        public Req(string query, string body, string contentType)
        {
            rawQuery = query ?? string.Empty;
            Add(HttpUtility.ParseQueryString(rawQuery));
            if (string.IsNullOrEmpty(body))
            {
                return;
            }
            if (contentType != null && contentType.StartsWith("multipart/form-data"))
            {
                string boundary = Regex.Match(contentType, "boundary=\"?([^\";]+)").Groups[1].Value;
                foreach (string part in body.Split("--" + boundary))
                {
                    int head = part.IndexOf("\r\n\r\n");
                    Match name = Regex.Match(head < 0 ? string.Empty : part.Substring(0, head), "name=\"([^\"]*)\"");
                    if (!name.Success)
                    {
                        continue;
                    }
                    string v = part.Substring(head + 4);
                    values[name.Groups[1].Value] = v.EndsWith("\r\n") ? v.Substring(0, v.Length - 2) : v;
                }
            }
            else
            {
                Add(HttpUtility.ParseQueryString(body));
            }
        }

        private void Add(System.Collections.Specialized.NameValueCollection c)
        {
            foreach (string k in c.AllKeys)
            {
                if (k != null)
                {
                    values[k] = c[k];
                }
            }
        }

        /// <summary>The decoded value, or "" when missing.</summary>
        public string this[string key] => values.TryGetValue(key, out string v) ? v : string.Empty;

        /// <summary>The query value as it came on the wire (still escaped).</summary>
        public string Raw(string key)
        {
            foreach (string kv in rawQuery.Split('&'))
            {
                int e = kv.IndexOf('=');
                if (e > 0 && kv.Substring(0, e) == key)
                {
                    return kv.Substring(e + 1);
                }
            }
            return string.Empty;
        }

        public Dictionary<string, string> All => new Dictionary<string, string>(values);

        public int Int(string key, int defaultValue)
        {
            return int.TryParse(this[key], out int v) ? v : defaultValue;
        }
    }

    public static class Wire
    {
        /// <summary>MD5 over UTF-8 bytes as uppercase hex, as StringUtils.Md5 / PanelCDKey.Md5.</summary>
        public static string Md5(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s)));
        }

        public static bool SignOk(string sign, string text)
        {
            return string.Equals(sign, Md5(text), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Form encoding of the UTF-8 bytes (letters, digits and "-_." kept, space '+', else %XX), as the game's WWW.EscapeURL.</summary>
        public static string EscapeUrl(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_' || c == '.')
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(b.ToString("X2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>JSON text as LitJson writes it; characters in alsoEscape are written as \uXXXX too.</summary>
        public static string Json(JsonNode node, string alsoEscape = "")
        {
            var sb = new StringBuilder();
            Write(sb, node, alsoEscape);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, JsonNode node, string alsoEscape)
        {
            if (node is JsonObject o)
            {
                sb.Append('{');
                bool first = true;
                foreach (var kv in o)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Str(sb, kv.Key, alsoEscape);
                    sb.Append(':');
                    Write(sb, kv.Value, alsoEscape);
                }
                sb.Append('}');
            }
            else if (node is JsonArray a)
            {
                sb.Append('[');
                for (int i = 0; i < a.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(',');
                    }
                    Write(sb, a[i], alsoEscape);
                }
                sb.Append(']');
            }
            else if (node == null)
            {
                sb.Append("null");
            }
            else if (node.GetValueKind() == JsonValueKind.String)
            {
                Str(sb, node.GetValue<string>(), alsoEscape);
            }
            else
            {
                sb.Append(node.ToJsonString());
            }
        }

        private static void Str(StringBuilder sb, string s, string alsoEscape)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c >= 32 && c <= 126 && alsoEscape.IndexOf(c) < 0)
                        {
                            sb.Append(c);
                        }
                        else
                        {
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
