/*
 * Shapes for Kanboard's JSON-RPC with Newtonsoft.Json. Anfrage is the request envelope, and the
 * other classes receive results. JsonProperty maps German property names to English JSON keys, and
 * properties without the attribute rely on Newtonsoft's default name matching.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ralvitix.ModelsCS.KanBoard
{
    /// <summary>Eine JSON-RPC-Anfrage an das Kanboard (jsonrpc.php).</summary>
    public class Anfrage
    {
        /// <summary>
        /// The lowercase names serialize unchanged as the keys jsonrpc, id and method; the version
        /// defaults to 2.0.
        /// </summary>
        public string jsonrpc { get; set; } = "2.0";
        public int id { get; set; }
        public string method { get; set; } = string.Empty;
        /// <summary>
        /// Maps to the key params. NullValueHandling.Ignore omits the key entirely when parameter
        /// is null, instead of sending null.
        /// </summary>
        [JsonProperty("params", NullValueHandling = NullValueHandling.Ignore)]
        public object parameter { get; set; }
    }

    public class User
    {
        public int Id { get; set; }
        [JsonProperty("username")]
        public string Benutzername { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        [JsonProperty("role")]
        public string Rolle { get; set; } = string.Empty;
    }

    public class Projekt
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        [JsonProperty("description")]
        public string Beschreibung { get; set; } = string.Empty;
        /// <summary>
        /// Has no JsonProperty, so it stays the empty list unless the JSON has a matching key.
        /// </summary>
        public List<Spalte> Spalten { get; set; } = new List<Spalte>();
    }

    public class Spalte
    {
        public int Id { get; set; }
        [JsonProperty("title")]
        public string Titel { get; set; } = string.Empty;
        public int Position { get; set; }
        [JsonProperty("project_id")]
        public int ProjektId { get; set; }
    }

    public class UserProjekt
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
