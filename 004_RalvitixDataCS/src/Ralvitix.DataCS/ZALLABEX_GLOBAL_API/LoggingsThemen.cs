namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Names one LoggingsThemen topic and collects the Loggings entries filed under it through
    /// LoggingsThemenId.
    /// </summary>
    public class LoggingsThemen
    {
        public LoggingsThemen()
        {
            this.Loggings = new HashSet<Loggings>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
    
        public virtual ICollection<Loggings> Loggings { get; set; }
    }
}
