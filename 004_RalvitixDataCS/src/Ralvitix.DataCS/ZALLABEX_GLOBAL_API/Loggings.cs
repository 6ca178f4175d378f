namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System;
    
    /// <summary>
    /// Holds one log entry of a Firmen row: a timestamp, the user and application as strings, a
    /// LoggingsThemen topic, and the message Text.
    /// </summary>
    public class Loggings
    {
        public long Id { get; set; }
        public long FirmenId { get; set; }
        public System.DateTime Datum { get; set; }
        /// <summary>
        /// Anwender is free text, not a link to FirmenAnwender.
        /// </summary>
        public string Anwender { get; set; }
        public string Anwendung { get; set; }
        public long LoggingsThemenId { get; set; }
        public string Text { get; set; }
    
        public virtual Firmen Firmen { get; set; }
        public virtual LoggingsThemen LoggingsThemen { get; set; }
    }
}
