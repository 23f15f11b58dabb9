// Working replacements for two outside libraries: SimpleJSON (JSON.Parse and JSONNode, handed on to
// System.Text.Json) and AvoEx's AesEncryptor (real AES from System.Security.Cryptography, Base64 text,
// with one fixed key of this stand-in's own). Only the members the game calls.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;
        internal JSONNode(JsonNode node) { this.node = node; }

        /// <summary>A missing key gives a node whose Value is "".</summary>
        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject obj ? obj[key] : null); }
            set { node.AsObject()[key] = value.node == null ? null : value.node.DeepClone(); }
        }

        public string Value
        {
            get
            {
                string text;
                return node == null ? "" : node is JsonValue value && value.TryGetValue(out text) ? text : node.ToJsonString();
            }
        }

        public static implicit operator JSONNode(string text) { return new JSONNode(JsonValue.Create(text)); }

        public override string ToString() { return node == null ? "" : node.ToJsonString(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return new JSONNode(JsonNode.Parse(text)); }
    }
}

namespace AvoEx
{
    public static class AesEncryptor
    {
        static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("stand-in key: not the library's"));

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, aes.IV.Length);
                return Convert.ToBase64String(all);
            }
        }

        /// <summary>Throws when the text is not one that Encrypt made.</summary>
        public static string DecryptString(string encryptedText)
        {
            byte[] all = Convert.FromBase64String(encryptedText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
            }
        }
    }
}
